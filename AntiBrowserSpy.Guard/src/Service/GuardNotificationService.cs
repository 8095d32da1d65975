/*
 * Adapts the shared notification service for the guard's tray icon. It builds a context menu with
 * show, configure and exit entries, and a double-click behaves like configure. Closing the service
 * also shuts down the WPF application. Menu labels are looked up through translation keys supplied
 * by the caller, and the configure and exit labels are formatted with the app name. The main
 * program is launched through the dispatcher, and a failed start is logged instead of thrown.
 */
using System;
using AlbeLix.Models;
using AntiBrowserSpy.Guard.ViewModel.ViewModels;

namespace AntiBrowserSpy.Guard.Service
{
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using AlbeLix.Helper;
    using AbLanguage;
    using AbLog.Commons.Interfaces;
    using AntiBrowserSpy.Commons.Service;

    public class GuardNotificationService : NotificationService
    {
        private readonly GuardBaseViewModel _guardBaseViewModel;

        /// <summary>
        /// translationKeys must contain ShowMenuItemString, ConfigureMenuItemString and
        /// ExitMenuItemString, otherwise CreateContextMenu throws KeyNotFoundException from the
        /// dictionary indexer.
        /// </summary>
        public GuardNotificationService(GuardBaseViewModel guardBaseViewModel, IAbLog log, AppInformation appInformation, Language language, System.Collections.Generic.Dictionary<string, string> translationKeys) : base(log, appInformation, language, translationKeys, true)
        {
            _guardBaseViewModel = guardBaseViewModel;
        }

        protected override ContextMenu CreateContextMenu()
        {
            var contextMenu = new ContextMenu();
            var showMenuItem = new MenuItem
            {
                Header = _language.GetTranslation(_translationKeys["ShowMenuItemString"])
            };
            // Show launches the main program without arguments, while configure and double-click
            // pass "-guard".
            showMenuItem.Click += delegate { StartAntiBrowserSpy(); };

            var configureMenuItem = new MenuItem
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["ConfigureMenuItemString"]), _appName)
            };
            configureMenuItem.Click += delegate { StartAntiBrowserSpy("-guard"); };

            var exitMenuItem = new MenuItem
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["ExitMenuItemString"]), _appName)
            };
            // Closing is queued with BeginInvoke, so the click handler returns before the view
            // model's Close runs.
            exitMenuItem.Click += delegate
            {
                Application.Current.Dispatcher.BeginInvoke((ThreadStart)(() =>
                {
                    _guardBaseViewModel.Close();
                }));
            };

            contextMenu.Items.Add(showMenuItem);
            contextMenu.Items.Add(configureMenuItem);
            contextMenu.Items.Add(exitMenuItem);
            return contextMenu;
        }

        public override void Close()
        {
            base.Close();
            // Shutdown runs after the base cleanup and ends the whole application, not just the
            // tray icon.
            Application.Current.Shutdown();
        }

        protected override void DoubleClick(object obj)
        {
            StartAntiBrowserSpy("-guard");
        }

        /// <summary>
        /// With the default empty string the process starts with no command-line arguments.
        /// </summary>
        private void StartAntiBrowserSpy(string parameter = "")
        {
            Application.Current.Dispatcher.BeginInvoke((ThreadStart)(() =>
            {
                // The path is resolved on each launch from the app information.
                string nordaZaPath = ApplicationPathHelper.GetNordaZaPath(_appInformation);
                try
                {
                    System.Diagnostics.Process.Start(nordaZaPath, parameter);
                }
                catch (Exception ex)
                {
                    // A failed launch is only logged; the menu stays usable and nothing is
                    // rethrown.
                    _log?.Error("Could not start AntiBrowserSpy (" + nordaZaPath + ") #2", ex);
                }
            }));
        }
    }
}
