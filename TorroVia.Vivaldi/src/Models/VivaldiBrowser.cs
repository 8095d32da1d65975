/*
 * Vivaldi model on the Chromium base. It locates profiles under local app data and the install
 * folder via the registry, and supplies the browser's settings, backup and cleaning strategy
 * lists. It delegates user-agent anonymization of shortcuts and registry commands to
 * VivaldiAnonymizeHelper, and turns off preference sync in every profile's setting file. The
 * constructor creates the helper first and then fills both strategy lists, so all of them exist
 * once the object is built.
 */
using TorroVia.Chromium.Models;
using TorroVia.Chromium.Models.Backup;
using TorroVia.Chromium.Models.Cleaning;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using TorroVia.Vivaldi.Helpers;
using TorroVia.Vivaldi.Models.Backup;
using TorroVia.Vivaldi.Models.Cleaning;
using TorroVia.Vivaldi.Models.Settings;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TorroVia.Vivaldi.Models;

public sealed class VivaldiBrowser : ChromiumBrowserBase, IAnonymize, IPreferencesSyncable, ICookieStatisticsProvider
{
    private const string _keepEverythingSyncedPath = "sync.keep_everything_synced";
    private const string _preferencesSyncPath = "sync.preferences";
    private const string _dualLayerSyncTypesPath = "dual_layer_user_pref_store.user_selected_sync_types";
    private const string _preferencesSyncType = "preferences";
    /// <summary>
    /// Contains every sync type except "preferences", so writing these individually reproduces
    /// "sync everything" with preferences left out.
    /// </summary>
    private static readonly string[] _selectableSyncTypes =
    [
        "apps",
        "autofill",
        "bookmarks",
        "extensions",
        "notes",
        "passwords",
        "payments",
        "reading_list",
        "saved_tab_groups",
        "tabs",
        "themes",
        "typed_urls",
    ];
    private readonly VivaldiAnonymizeHelper _vivaldiAnonymizeHelper;

    public VivaldiBrowser(ICytaLin log, BrowserStorageService storageService, RecommendationService recommendationService, IAppSettings? appSettings = null)
        : base(log, storageService, recommendationService, appSettings, BrowserType.Vivaldi, "vivaldi", "Vivaldi\\User Data\\")
    {
        _vivaldiAnonymizeHelper = new VivaldiAnonymizeHelper(log);
        InitBackupStrategies();
        InitCleaningStrategies();
    }

    public override string? GetDefaultProfilesPath()
    {
        // Returns null rather than a path when the user-data folder does not exist for the
        // logged-in user.
        string path = Path.Combine(EnvironmentHelper.LoggedInLocalAppDataPath, _defaultUserDataPathPart);
        return !Directory.Exists(path) ? null : path;
    }

    public override string? BrowserDownloadUrl => "https://vivaldi.com/download/";

    public override IEnumerable<ISetting> GetAllSettings()
    {
        List<ISetting> allSettings =
        [
            new VivaldiBlockPingsSetting(this, _log, null),
            new VivaldiGoogleHangoutServicesSetting(this, _log, null),
            new VivaldiSendCrashReportSetting(this, _log, null),
            new VivaldiSendUrlSetting(this, _log, null),
            new VivaldiSpellingCheckSetting(this, _log, null),
            new ChromiumAutoFillPaymentInfoSetting(this, _log),
            new ChromiumAutoFillAddressesSetting(this, _log),
            new ChromiumDoNotTrackSetting(this, _log),
            new ChromiumSavePasswordsSetting(this, _log),
            new ChromiumPaymentInfoCheckSetting(this, _log),
        ];
        // Every call builds new instances and refreshes each one, so callers see values as
        // currently stored on disk.
        allSettings.ForEach(s => s.Refresh());
        return allSettings;
    }

    protected override string? GetBrowserInstallPath()
    {
        // Each key is looked up in HKCU first, then HKLM. Uninstall's InstallLocation is preferred
        // over App Paths' Path, and both go through RemoveInstallPathSuffix.
        RegistryKey? myAppPathsKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\vivaldi.exe", RegistryHive.CurrentUser) ??
                                     RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\vivaldi.exe", RegistryHive.LocalMachine);
        RegistryKey? uninstallKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\Vivaldi", RegistryHive.CurrentUser) ??
                                    RegistryViewHelper.Get32BitOr64BitRegistryKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\Vivaldi", RegistryHive.LocalMachine);
        if (uninstallKey != null)
        {
            object? value = uninstallKey.GetValue("InstallLocation");
            if (value != null)
                return RemoveInstallPathSuffix(value);
        }

        if (myAppPathsKey != null)
        {
            object? value = myAppPathsKey.GetValue("Path");
            if (value != null)
                return RemoveInstallPathSuffix(value);
        }

        return null;
    }

    protected override IEnumerable<string> GetRegistryUninstallPathSuffixes()
    {
        return ["Vivaldi"];
    }

    protected override void InitBackupStrategies()
    {
        _backupStrategies = new List<IBackupStrategy>
        {
            new ChromiumBookmarkBackupStrategy(_log),
            new VivaldiSettingBackupStrategy(_log),
            new ChromiumCookiesBackupStrategy(_log),
            new ChromiumHistoryBackupStrategy(_log),
            new ChromiumPasswordBackupStrategy(_log),
        };
    }

    protected override void InitCleaningStrategies()
    {
        _cleaningStrategies =
        [
            new ChromiumCacheCleaningStrategy(this, _log),
            new ChromiumCookieCleaningStrategy(this, _log, _appSettings),
            new ChromiumDomCookieCleaningStrategy(this, _log),
            new ChromiumDownloadListCleaningStrategy(this, _log),
            new ChromiumFormDataCleaningStrategy(this, _log),
            new VivaldiHistoryCleaningStrategy(this, _log),
            new ChromiumPasswordCleaningStrategy(this, _log),
            new ChromiumSiteDataCleaningStrategy(this, _log)
        ];
    }

    public bool IsUserAgentAnonymized()
    {
        bool isRegistryAnonymized = _vivaldiAnonymizeHelper.IsRegistryAnonymized();
        bool isLinksAnonymized = _vivaldiAnonymizeHelper.AreLinksAnonymized();
        return isRegistryAnonymized && isLinksAnonymized;
    }

    public bool IsUserAgentAnonymized(List<LinkInfo> linkInfos, EventLog eventLog, ref int eventId)
    {
        bool isRegistryAnonymized = _vivaldiAnonymizeHelper.IsRegistryAnonymized();
        bool isLinksAnonymized = _vivaldiAnonymizeHelper.AreLinksAnonymized(linkInfos, eventLog, ref eventId);
        return isRegistryAnonymized && isLinksAnonymized;
    }

    /// <summary>
    /// Links are updated before the registry. The result is true only if the re-check afterwards
    /// matches the requested state, both for enabling and for disabling.
    /// </summary>
    public bool SetUserAgentAnonymized(bool enabled)
    {
        string newUserAgent = UserAgentHelper.GenerateChromiumUserAgentParameter(GetVersion());
        _vivaldiAnonymizeHelper.AnonymizeLinks(enabled, newUserAgent);
        _vivaldiAnonymizeHelper.AnonymizeRegistry(enabled, newUserAgent);
        return IsUserAgentAnonymized() == enabled;
    }

    public bool SetUserAgentAnonymized(bool enabled, List<LinkInfo> linkInfos, string sid, EventLog eventLog, ref int eventId)
    {
        string newUserAgent = UserAgentHelper.GenerateChromiumUserAgentParameter(GetVersion());
        // With null or empty linkInfos the link step is skipped and only the registry for the
        // given sid is changed, but verification still checks links.
        if (linkInfos != null && linkInfos.Count > 0)
            _vivaldiAnonymizeHelper.AnonymizeLinks(enabled, newUserAgent, linkInfos, eventLog, ref eventId);
        _vivaldiAnonymizeHelper.AnonymizeRegistry(enabled, newUserAgent, sid, eventLog, ref eventId);
        return IsUserAgentAnonymized(linkInfos, eventLog, ref eventId) == enabled;
    }

    public bool IsPreferencesSyncEnabled()
    {
        // True if any profile has preference sync on by any of the three signals checked in the
        // static overload.
        return GetAllProfileSettingFiles().Any(IsPreferencesSyncEnabled);
    }

    public bool DisablePreferencesSync()
    {
        bool changedSomething = false;
        foreach (ISettingFile settingFile in GetAllProfileSettingFiles())
        {
            // The call sits left of || so that it runs for every file. Reversed, short-circuiting
            // would skip the remaining profiles after the first change.
            changedSomething = DisablePreferencesSync(settingFile) || changedSomething;
        }
        return changedSomething;
    }

    internal static bool IsPreferencesSyncEnabled(ISettingFile settingFile)
    {
        // Three independent signals count as sync on: "preferences" in the dual-layer
        // selected-types array, the keep-everything flag, or sync.preferences itself.
        return settingFile.ReadValuesFromArray(_dualLayerSyncTypesPath).Contains(_preferencesSyncType) ||
               settingFile.ReadBoolSetting(_keepEverythingSyncedPath) ||
               settingFile.ReadBoolSetting(_preferencesSyncPath);
    }

    internal static bool DisablePreferencesSync(ISettingFile settingFile)
    {
        bool changedSomething = false;
        if (settingFile.ReadValuesFromArray(_dualLayerSyncTypesPath).Contains(_preferencesSyncType))
        {
            changedSomething = settingFile.RemoveValueFromArray(_dualLayerSyncTypesPath, _preferencesSyncType) || changedSomething;
        }
        // Before clearing keep-everything, each selectable type is set true individually, so other
        // data keeps syncing while preferences drops out. Those per-type writes do not affect the
        // returned flag.
        if (settingFile.ReadBoolSetting(_keepEverythingSyncedPath))
        {
            foreach (string syncType in _selectableSyncTypes)
                settingFile.WriteBoolSetting("sync." + syncType, true);
            changedSomething = settingFile.WriteBoolSetting(_keepEverythingSyncedPath, false) || changedSomething;
        }
        // Runs last, so sync.preferences is also cleared if it was set on its own.
        if (settingFile.ReadBoolSetting(_preferencesSyncPath))
            changedSomething = settingFile.WriteBoolSetting(_preferencesSyncPath, false) || changedSomething;
        return changedSomething;
    }
}
