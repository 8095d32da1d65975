using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using TorroVia.Chromium.Models;
using TorroVia.Chromium.Models.Backup;
using TorroVia.Chromium.Models.Cleaning;
using TorroVia.Chromium.Models.Settings;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Service;
using TorroVia.Edge.Helpers;
using TorroVia.Edge.Models.Settings;

namespace TorroVia.Edge.Models;

/// <summary>
/// Microsoft Edge, built on the Chromium base as the Brave browser is: the Edge settings beside
/// the Chromium ones, user-agent hiding in shortcuts and the registry, and preference-sync
/// control across every profile. Profiles live under %LOCALAPPDATA%\Microsoft\Edge\User Data.
/// </summary>
public sealed class EdgeBrowser : ChromiumBrowserBase, IAnonymize, IPreferencesSyncable, ICookieStatisticsProvider
{
    private const string _appPathRegKey = @"Software\Microsoft\Windows\CurrentVersion\App Paths\msedge.exe";
    private const string _uninstallRegKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\Microsoft Edge";
    private const string _userSelectedSyncTypesPath = "dual_layer_user_pref_store.user_selected_sync_types";
    private const string _accountPreferencesSyncPath = "sync.selected_types_per_account[*].\"sync.preferences\"";

    private readonly EdgeAnonymizeHelper _edgeAnonymizeHelper;

    public EdgeBrowser(ICytaLin log, BrowserStorageService storageService, RecommendationService recommendationService, IAppSettings appSettings = null)
        : base(log, storageService, recommendationService, appSettings, BrowserType.Edge, "msedge", @"Microsoft\Edge\User Data")
    {
        _edgeAnonymizeHelper = new EdgeAnonymizeHelper(log);
        InitBackupStrategies();
        InitCleaningStrategies();
    }

    /// <summary>
    /// Null when the user data folder does not exist.
    /// </summary>
    public override string GetDefaultProfilesPath()
    {
        var defaultPath = Path.Combine(EnvironmentHelper.LoggedInLocalAppDataPath, _defaultUserDataPathPart);
        return Directory.Exists(defaultPath) ? defaultPath : null;
    }

    public override string BrowserDownloadUrl => "https://www.microsoft.com/edge";

    public override IEnumerable<ISetting> GetAllSettings()
    {
        var settings = new List<ISetting>
        {
            new EdgeSmartScreenSetting(this, _log, null),
            new EdgeSubmitWrongUrlSetting(this, _log, null),
            new EdgeTrackingPreventionSetting(this, _log, null),
            new EdgeHistoryThumbnailsSetting(this, _log, null),
            new ChromiumDoNotTrackSetting(this, _log),
            new ChromiumAutoFillAddressesSetting(this, _log),
            new ChromiumAutoFillPaymentInfoSetting(this, _log),
            new ChromiumSavePasswordsSetting(this, _log),
            new ChromiumPaymentInfoCheckSetting(this, _log)
        };
        settings.ForEach(s => s.Refresh());
        return settings;
    }

    /// <summary>
    /// The InstallLocation of the uninstall entry, else the Path of App Paths; the current user's
    /// keys before the machine's.
    /// </summary>
    protected override string GetBrowserInstallPath()
    {
        using var appPathKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(_appPathRegKey, RegistryHive.CurrentUser) ??
                               RegistryViewHelper.Get32BitOr64BitRegistryKey(_appPathRegKey, RegistryHive.LocalMachine);
        using var uninstallKey = RegistryViewHelper.Get32BitOr64BitRegistryKey(_uninstallRegKey, RegistryHive.CurrentUser) ??
                                 RegistryViewHelper.Get32BitOr64BitRegistryKey(_uninstallRegKey, RegistryHive.LocalMachine);

        var path = uninstallKey?.GetValue("InstallLocation") ?? appPathKey?.GetValue("Path");
        return path != null ? RemoveInstallPathSuffix(path) : null;
    }

    protected override IEnumerable<string> GetRegistryUninstallPathSuffixes()
    {
        return new List<string> { "Microsoft Edge" };
    }

    protected override void InitBackupStrategies()
    {
        _backupStrategies = new List<IBackupStrategy>
        {
            new ChromiumBookmarkBackupStrategy(_log),
            new ChromiumSettingBackupStrategy(_log),
            new ChromiumCookiesBackupStrategy(_log),
            new ChromiumHistoryBackupStrategy(_log),
            new ChromiumPasswordBackupStrategy(_log)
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
            new ChromiumHistoryCleaningStrategy(this, _log),
            new ChromiumPasswordCleaningStrategy(this, _log),
            new ChromiumSiteDataCleaningStrategy(this, _log)
        ];
    }

    /// <summary>
    /// True only when both the registry commands and the shortcuts carry the parameter.
    /// </summary>
    public bool IsUserAgentAnonymized()
    {
        var registryResult = _edgeAnonymizeHelper.IsRegistryAnonymized();
        var linkResult = _edgeAnonymizeHelper.AreLinksAnonymized();
        return registryResult && linkResult;
    }

    public bool IsUserAgentAnonymized(List<LinkInfo> linkInfos, EventLog eventLog, ref int eventId)
    {
        var registryResult = _edgeAnonymizeHelper.IsRegistryAnonymized();
        var linkResult = _edgeAnonymizeHelper.AreLinksAnonymized(linkInfos, eventLog, ref eventId);
        return registryResult && linkResult;
    }

    public bool SetUserAgentAnonymized(bool enabled)
    {
        var anonymizedUserAgent = UserAgentHelper.GenerateChromiumUserAgentParameter(GetVersion());
        _edgeAnonymizeHelper.AnonymizeLinks(enabled, anonymizedUserAgent);
        _edgeAnonymizeHelper.AnonymizeRegistry(enabled, anonymizedUserAgent);
        return IsUserAgentAnonymized() == enabled;
    }

    /// <summary>
    /// The sid picks whose registry hive is changed; shortcuts are changed only when some are
    /// given.
    /// </summary>
    public bool SetUserAgentAnonymized(bool enabled, List<LinkInfo> linkInfos, string sid, EventLog eventLog, ref int eventId)
    {
        var anonymizedUserAgent = UserAgentHelper.GenerateChromiumUserAgentParameter(GetVersion());
        if (linkInfos != null && linkInfos.Count > 0)
        {
            _edgeAnonymizeHelper.AnonymizeLinks(enabled, anonymizedUserAgent, linkInfos, eventLog, ref eventId);
        }

        _edgeAnonymizeHelper.AnonymizeRegistry(enabled, anonymizedUserAgent, sid, eventLog, ref eventId);
        return IsUserAgentAnonymized(linkInfos, eventLog, ref eventId) == enabled;
    }

    /// <summary>
    /// True as soon as one profile syncs its preferences, by the user-selected list or the
    /// per-account map.
    /// </summary>
    public bool IsPreferencesSyncEnabled()
    {
        return GetAllProfileSettingFiles().Any(settingFile =>
            settingFile.ReadValuesFromArray(_userSelectedSyncTypesPath).Contains("preferences") ||
            settingFile.ReadBoolSetting(_accountPreferencesSyncPath));
    }

    /// <summary>
    /// Turns preference sync off in every profile; true when a file was changed.
    /// </summary>
    public bool DisablePreferencesSync()
    {
        var result = false;
        foreach (var settingFile in GetAllProfileSettingFiles())
        {
            if (settingFile.ReadValuesFromArray(_userSelectedSyncTypesPath).Contains("preferences"))
                result = settingFile.RemoveValueFromArray(_userSelectedSyncTypesPath, "preferences") || result;

            if (settingFile.ReadBoolSetting(_accountPreferencesSyncPath))
                result = settingFile.WriteBoolSetting(_accountPreferencesSyncPath, false) || result;
        }

        return result;
    }
}
