/*
 * Extends the base settings view model so that collecting system information also attaches extra
 * files: a new export of a service event log and the cookie statistics storage path. The wrapper
 * command defers to the base command for both CanExecute and Execute and fills AdditionalLogFiles
 * just before running it. A second command opens a support FAQ page chosen by the selected
 * language.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.IO;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Helpers;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using AbDefault.ViewModel.ViewModels.Settings;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public class SettingsViewModel : SettingsViewModelBase
    {
        private readonly IAppPathProvider _appPathProvider;

        public ICommand CollectSystemInformationCommand { get; }
        public ICommand OpenFaqPageCommand { get; }

        public SettingsViewModel(
            AppInformation appInformation,
            AppSettings appSettings,
            IAbLog log,
            ILanguage language,
            IAppPathProvider appPathProvider, string userEmail) : base(appInformation, appSettings, log, (AbLanguage.Language)language, userEmail)
        {
            _appPathProvider = appPathProvider;
            // CanExecute reuses the base command's answer, so this command is enabled exactly when
            // the base one is.
            CollectSystemInformationCommand = new RelayCommand(p => CollectSystemInformation(), CanCollectSystemInformation);
            OpenFaqPageCommand = new RelayCommand(OpenFaqPage);
        }

        private bool CanCollectSystemInformation(object obj)
        {
            return base.CollectSystemInformationCommand.CanExecute(null);
        }

        private void CollectSystemInformation()
        {
            // The extra files are set before the base command runs, so the list is complete when
            // it executes.
            SetAdditionalFiles();
            base.CollectSystemInformationCommand.Execute(null);
        }

        private void SetAdditionalFiles()
        {
            // Clearing first stops repeated runs from piling up duplicate entries; each run leaves
            // exactly two paths.
            AdditionalLogFiles.Clear();
            AdditionalLogFiles.Add(WriteServiceEventLogToFile());
            AdditionalLogFiles.Add(Path.Combine(_appPathProvider.GetApplicationLocalAppDataPath(), "CookieStatisticsStorage"));
        }

        /// <summary>
        /// Exports every event (Select "*") of the named log, with messages rendered in the
        /// invariant culture, to a fixed file in the temp folder. Any earlier export is deleted
        /// first. The path is returned even when the export was skipped, so the caller may list a
        /// file that does not exist.
        /// </summary>
        private static string WriteServiceEventLogToFile()
        {
            const string eventLog = "AntiBrowserSpy.Service";
            const string logQuery = "<QueryList>" +
                                                $"<Query Id=\"0\" Path=\"{eventLog}\">" +
                                                $"<Select Path=\"{eventLog}\">*</Select>" +
                                                "</Query>" +
                                                "</QueryList>";
            var logFile = Path.Combine(Path.GetTempPath(), "antibrowserspy_service.evtx");
            if (File.Exists(logFile)) File.Delete(logFile);

            try
            {
                // The true argument tells the export to tolerate query errors instead of failing
                // on them.
                EventLogSession.GlobalSession.ExportLogAndMessages(
                        eventLog, 
                        PathType.LogName, 
                        logQuery, 
                        logFile, 
                        true, 
                        CultureInfo.InvariantCulture);
            }
            catch (EventLogException ex)
            {
                // Log not available. The service might be stopped/deleted at this time.
                // Unable to find any better way to determine this error, simply check if the localized message is equal.
                var notAvailable = new Win32Exception(267).Message.Equals(ex.Message);
                // Only the not-available case is swallowed; any other event log error reaches the
                // caller.
                if (!notAvailable)
                    throw;
            }
            return logFile;
        }

        private void OpenFaqPage(object obj)
        {
            // When German is selected the German page opens; any other language gets the English
            // page.
            InternetHelper.OpenUrl(_language.IsGermanSelected
                    ? "https://support.vendor.example/category/antibrowserspy/"
                    : "https://support.vendor.example/en/category/antibrowserspy/");
        }
    }
}
