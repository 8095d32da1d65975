// Stand-in for the maker's AbDefault library (not served by any registry): the settings screen's base
// view model, which collects the program's logs and settings for a support request.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Windows.Input;
using AbLanguage;
using AbLog.Commons.Interfaces;
using AlbeLix.Commands;
using AlbeLix.Helpers;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using AlbeLix.ViewModels;

namespace AbDefault.ViewModel.ViewModels.Settings
{
    public class SettingsViewModelBase : BaseViewModel
    {
        protected readonly Language _language;
        private readonly AppInformation _appInformation;
        private readonly ISettings _settings;
        private readonly IAbLog _log;
        private readonly string _userEmail;

        public ICommand CollectSystemInformationCommand { get; }

        /// <summary>
        /// Further files (or folders) the collected system information includes.
        /// </summary>
        public ICollection<string> AdditionalLogFiles { get; } = new List<string>();

        public SettingsViewModelBase(AppInformation appInformation, ISettings settings, IAbLog log, Language language, string userEmail)
        {
            _appInformation = appInformation;
            _settings = settings;
            _log = log;
            _language = language;
            _userEmail = userEmail;
            CollectSystemInformationCommand = new RelayCommand(_ =>
            {
                try
                {
                    CollectSystemInformation();
                }
                catch (Exception exception)
                {
                    _log?.Error("Collecting the system information failed.", exception);
                }
            });
        }

        /// <summary>
        /// Packs the program's log files, its settings, the additional files and a description of
        /// the system into a zip file on the desktop, and shows it in Explorer.
        /// </summary>
        private void CollectSystemInformation()
        {
            var zipPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                $"{_appInformation.AppName}_SystemInformation_{DateTime.Now:yyyyMMdd_HHmmss}.zip");
            var files = new List<string>(Directory.GetFiles(ApplicationPathHelper.GetApplicationLocalAppDataPath(_appInformation), "*.log*"));
            files.Add(_settings.SettingsPath);
            foreach (var path in AdditionalLogFiles)
            {
                if (Directory.Exists(path)) files.AddRange(Directory.GetFiles(path, "*", SearchOption.AllDirectories));
                else files.Add(path);
            }

            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry("SystemInformation.txt").Open()))
                {
                    writer.WriteLine($"{_appInformation.Title} ({_appInformation.Purpose}), {Process.GetCurrentProcess().MainModule?.FileVersionInfo.FileVersion}");
                    writer.WriteLine($"{WindowsVersionHelper.VersionString}, 64 bit: {WindowsVersionHelper.Is64bit()}, .NET {Environment.Version}");
                    writer.WriteLine($"Culture: {CultureInfo.CurrentCulture.Name}, language: {_language?.SelectedLanguage?.Culture}");
                    writer.WriteLine($"User: {_userEmail}");
                }

                foreach (var file in files)
                {
                    try
                    {
                        if (!File.Exists(file)) continue;
                        using var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                        using var target = zip.CreateEntry(Path.GetFileName(file)).Open();
                        source.CopyTo(target);
                    }
                    catch (Exception exception)
                    {
                        _log?.Warn($"Could not add '{file}' to the system information.", exception);
                    }
                }
            }

            _log?.Info($"System information written to '{zipPath}'.");
            Process.Start(new ProcessStartInfo("explorer.exe", $"/select,\"{zipPath}\"") { UseShellExecute = true });
        }
    }
}
