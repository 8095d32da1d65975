/*
 * Runs the application's tray notification area. It hands the base notification service four
 * translation keys and the start-notification setting, builds a two-item context menu, and shows
 * notifications when trial or close-to-tray events arrive through the event aggregator. Opening
 * the app, by menu or double-click, is done by publishing a ShowApplicationEvent. Exiting goes
 * through GuardService first, and the WPF application shuts down only when the guard lets it
 * close.
 */
using AbLanguage;
using AbNotification;
using AbNotification.Interface;
using AbNotification.Model;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Service;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.View.Notifications;
using AntiBrowserSpy.ViewModel.ViewModels.Notifications;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using AlbeLix.Models;
using AbLog.Commons.Interfaces;
using Application = System.Windows.Application;

namespace AntiBrowserSpy.Service
{
    public class AbsNotificationService : NotificationService, IHandle<ShowTrialNotificationEvent>, IHandle<ShowCloseToTrayNotificationEvent>
    {
        #region Fields

        /// <summary>
        /// The context menu looks up the left-hand names, so they must stay in step with
        /// CreateContextMenu; the values are the language keys that get translated.
        /// </summary>
        private static readonly Dictionary<string, string> _notificationTranslationKeys = new Dictionary<string, string>
        {
            { "ShowMenuItemString", "AntiBrowserSpy.ContextMenu.Open" },
            { "ExitMenuItemString", "AntiBrowserSpy.ContextMenu.Close" },
            { "StartNotificationString", "AntiBrowserSpy.ContextMenu.StartNotification" },
            { "AppNameString", "AntiBrowserSpy.AppName" }
        };

        private readonly IEventAggregator _eventAggregator;
        private readonly AppSettings _appSettings;
        private readonly Dispatcher _dispatcher;
        #endregion

        #region Constructors

        public AbsNotificationService(IAbLog log, IEventAggregator eventAggregator, NotificationManager notificationManager, AppInformation appInformation, AppSettings appSettings, Language language) : base(log, notificationManager, appInformation, language, _notificationTranslationKeys, appSettings.ShowStartNotification)
        {
            // Captures the dispatcher of the constructing thread so the exit handler can later
            // queue its work onto it.
            _dispatcher = Dispatcher.CurrentDispatcher;
            _eventAggregator = eventAggregator;
            _appSettings = appSettings;

            // Subscribing registers both IHandle implementations; without it trial and
            // close-to-tray notifications never appear.
            _eventAggregator.Subscribe(this);
        }

        #endregion

        #region Private methods

        protected override System.Windows.Controls.ContextMenu CreateContextMenu()
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            System.Windows.Controls.MenuItem openMenuItem = new System.Windows.Controls.MenuItem
            {
                Header = _language.GetTranslation(_translationKeys["ShowMenuItemString"])
            };
            openMenuItem.Click += (a, b) =>
            {
                ShowAntiBrowserSpy();
            };

            System.Windows.Controls.MenuItem exitMenuItem = new System.Windows.Controls.MenuItem()
            {
                Header = string.Format(_language.GetTranslation(_translationKeys["ExitMenuItemString"]), _appName),
            };
            exitMenuItem.Click += (a, b) =>
            {
                    // The exit work is queued asynchronously, so the menu click returns first, and
                    // GuardService is resolved from the container at click time. When
                    // StealthBrowser is active, the app closes only if the guard's Close returns
                    // true, and it stays running while anonymized browsers are open; otherwise the
                    // app closes without calling into the guard.
                    _dispatcher.BeginInvoke((ThreadStart)delegate
                    {
                        GuardService guardService = App.Bootstrapper.GetInstance<GuardService>();

                        if (guardService.IsStealthBrowserServiceActive)
                        {
                            if (guardService.Close())
                            {
                                Close();
                            }
                        }
                        else
                        {
                            Close();
                        }
                    });
            };

            contextMenu.Items.Add(openMenuItem);
            contextMenu.Items.Add(exitMenuItem);

            return contextMenu;
        }

        public override void Close()
        {
            base.Close();

            // Ends the whole WPF application after the base-class close has run.
            Application.Current.Shutdown();
        }

        protected override void DoubleClick(object obj)
        {
            ShowAntiBrowserSpy();
        }

        private void ShowAntiBrowserSpy()
        {
            // The window is not shown here; whoever handles ShowApplicationEvent on the UI thread
            // does that, with false as the event's only argument.
            _eventAggregator.PublishOnUIThread(new ShowApplicationEvent(false));
        }

        #endregion

        #region Interface methods

        public void Handle(ShowTrialNotificationEvent message)
        {
            TrialNotification notification = new TrialNotification
            {
                DataContext = new TrialNotificationViewModel(message.DaysLeft)
            };
            // 20 seconds is passed as 20000 milliseconds.
            ShowNotification(notification, (int)TimeSpan.FromSeconds(20).TotalMilliseconds);
        }

        public void Handle(ShowCloseToTrayNotificationEvent message)
        {
            // When the user has turned this setting off, the event is ignored and nothing is
            // shown.
            if(_appSettings.ShowCloseToTrayNotification)
            {
                CloseToTrayNotification notification = new CloseToTrayNotification
                {
                    DataContext = new CloseToTrayNotificationViewModel(_appSettings, _eventAggregator)
                };
                ShowNotification(notification, (int)TimeSpan.FromSeconds(20).TotalMilliseconds);
            }

        }
        #endregion
    }
}
