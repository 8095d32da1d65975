/*
 * Puts the app's icon in the system tray and shows pop-up notifications through a
 * NotificationManager. The constructor looks up the app name by translation key, forwards the
 * manager's NotificationClosed to its own event, builds the tray icon (image, optional context
 * menu, tooltip and double-click command) and can show a startup balloon. Derived classes supply
 * the context menu and double-click behaviour by overriding virtual hooks. The constructor calls
 * these hooks, so the overrides run before the derived class's constructor body. Close hides and
 * disposes the tray icon.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlbeLix.Commands;
using AlbeLix.Models;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AbNotification;
using AbNotification.Interface;
using AbNotification.Model;
using AbNotification.ViewModel.ViewModels;
using Hardcodet.Wpf.TaskbarNotification;

namespace AntiBrowserSpy.Commons.Service
{
    public class NotificationService
    {
        /// <summary>
        /// Default duration passed to AddNotification when a caller gives none; callers may also
        /// pass null explicitly.
        /// </summary>
        private const int _defaultNotificationDuration = 10000;

        #region Var

        protected readonly IAbLog _log;
        protected readonly AppInformation _appInformation;
        protected readonly ILanguage _language;
        protected readonly NotificationManager _notificationManager;
        protected readonly string _appName;
        protected readonly Dictionary<string, string> _translationKeys;
        protected readonly bool _showStartNotification;
        protected readonly int _notificationDuration;

        private TaskbarIcon _taskbarIcon;
        /// <summary>
        /// Maps a key to a loaded icon; only QuickLaunch is ever added, and only when the icon
        /// resource stream was found.
        /// </summary>
        private Dictionary<string, Icon> _iconHandles;

        #endregion

        /// <summary>
        /// Event which is fired when a notification is closed
        /// </summary>
        public event System.Action<NotificationClosedEventArgs> NotificationClosed;

        public NotificationService(IAbLog log, NotificationManager notificationManager, AppInformation appInformation,
            ILanguage language, Dictionary<string, string> translationKeys, bool showStartNotification = true)
        {
            _log = log;
            _appInformation = appInformation;
            _language = language;
            _translationKeys = translationKeys;
            _showStartNotification = showStartNotification;
            // translationKeys must contain AppNameString, and also StartNotificationString when
            // the start notification is on; a missing key throws KeyNotFoundException.
            _appName = _language.GetTranslation(_translationKeys["AppNameString"]);
            _notificationManager = notificationManager;
            // The subscription is made before any notification can be shown, so every close that
            // the manager reports is forwarded to NotificationClosed.
            _notificationManager.NotificationClosed += OnNotificationClosed;

            // The tray icon has to exist before ShowStartupMonitoringNotification runs, because
            // the balloon is shown on _taskbarIcon.
            ShowNotificationIcon();
            if (_showStartNotification)
            {
                ShowStartupMonitoringNotification();
            }
        }

        /// <summary>
        /// Both overloads pass the view model or custom control to the manager, with the duration
        /// and message id unchanged.
        /// </summary>
        public void ShowNotification(NotificationViewModel notificationViewModel, int? duration = _defaultNotificationDuration, int messageId = 0)
        {
            _notificationManager.AddNotification(notificationViewModel, duration, messageId);
        }

        public void ShowNotification(ICustomNotification customControl, int? duration = _defaultNotificationDuration, int messageId = 0)
        {
            _notificationManager.AddNotification(customControl, duration, messageId);
        }

        protected void OnNotificationClosed(object sender, NotificationClosedEventArgs e)
        {
            NotificationClosed?.Invoke(e);
        }

        /// <summary>
        /// Clear the notification currently on display
        /// </summary>
        public void ClearCurrentNotification()
        {
            _notificationManager.ClearCurrentNotification();
        }

        protected void ShowNotificationIcon()
        {
            // InitIcons must run first. If the resource stream came back null, the QuickLaunch
            // lookup below throws KeyNotFoundException.
            InitIcons();

            _taskbarIcon = new TaskbarIcon();

            // Setup context menu
            var createContextMenu = CreateContextMenu();
            // The base CreateContextMenu returns null, so the icon keeps its default menu unless a
            // derived class supplies one.
            if (createContextMenu != null)
            {
                _taskbarIcon.ContextMenu = createContextMenu;
            }

            // Create dynamic tooltip
            _taskbarIcon.TrayToolTip = CreateTrayToolTipControl(_appName);
            // The base DoubleClick does nothing, so double-clicking the icon has an effect only
            // when a derived class overrides it.
            _taskbarIcon.DoubleClickCommand = new RelayCommand(DoubleClick);

            _taskbarIcon.Icon = _iconHandles["QuickLaunch"];
            _taskbarIcon.Visibility = Visibility.Visible;

            // Subscribe to PreviewTrayToolTipOpen to update the tooltip dynamically
            _taskbarIcon.PreviewTrayToolTipOpen += OnPreviewTrayToolTipOpen;
        }

        protected virtual ContextMenu CreateContextMenu()
        {
            return null;
        }

        protected virtual void DoubleClick(object obj)
        {
            // Implemented in the derived class
        }

        /// <summary>
        /// Creates a styled tooltip control with the specified text
        /// </summary>
        /// <param name="toolTipText">Text to display in the tooltip</param>
        /// <returns>A configured ToolTip control</returns>
        private ToolTip CreateTrayToolTipControl(string toolTipText)
        {
            var tooltip = new ToolTip
            {
                Content = toolTipText,
                OverridesDefaultStyle = true
            };

            ApplyTrayToolTipStyle(tooltip);

            return tooltip;
        }

        /// <summary>
        /// Applies the application tooltip style from XAML resources to the tooltip control.
        /// Merged resource dictionaries must be loaded on the UI thread.
        /// </summary>
        private void ApplyTrayToolTipStyle(ToolTip toolTip)
        {
            // With no current WPF Application, the style lookup is skipped and the tooltip relies
            // only on OverridesDefaultStyle.
            if (toolTip == null)
            {
                return;
            }

            toolTip.OverridesDefaultStyle = true;

            var application = Application.Current;
            if (application == null)
            {
                return;
            }

            try
            {
                // FindResource throws ResourceReferenceKeyNotFoundException when the key is
                // absent, and that case is caught below. A resource that is not a Style would fail
                // the cast with InvalidCastException, which is not caught here.
                toolTip.Style = (Style)application.FindResource("AntiBrowserSpyToolTipStyle");
            }
            catch (ResourceReferenceKeyNotFoundException resourceKeyNotFoundException)
            {
                // Fallback: OverridesDefaultStyle still applies Content on the control.
                _log?.Debug(
                    "Tray tooltip style resource not found; tooltip uses OverridesDefaultStyle only.",
                    resourceKeyNotFoundException);
            }
        }

        /// <summary>
        /// Event handler for when the tray tooltip is about to open
        /// </summary>
        private void OnPreviewTrayToolTipOpen(object sender, RoutedEventArgs e)
        {
            // A fresh tooltip is built each time it opens, so the style lookup runs again while
            // the text stays the app name captured at construction.
            if (sender is TaskbarIcon taskbarIcon)
            {
                taskbarIcon.TrayToolTip = CreateTrayToolTipControl(_appName);
            }
        }

        /// <summary>
        /// Shuts down the notification service
        /// </summary>
        public virtual void Close()
        {
            CloseNotifyIcon();
        }

        /// <summary>
        /// Close the notify icon
        /// </summary>
        protected void CloseNotifyIcon()
        {
            // Errors during disposal are logged at Info level and swallowed, so Close does not
            // pass them on to its caller.
            try
            {
                if (_taskbarIcon != null)
                {
                    // Unsubscribe from the event to prevent memory leaks
                    _taskbarIcon.PreviewTrayToolTipOpen -= OnPreviewTrayToolTipOpen;
                    _taskbarIcon.Visibility = Visibility.Collapsed;
                    _taskbarIcon.Dispose();
                    // Setting the field to null makes a second Close call skip this block.
                    _taskbarIcon = null;
                }
            }
            catch (System.Exception exception)
            {
                _log?.Info("Error while disposing taskbar icon", exception);
            }
        }

        /// <summary>
        /// Shows the startup notification
        /// </summary>
        protected void ShowStartupMonitoringNotification()
        {
            // The translated template gets the app name as its first format argument; a malformed
            // placeholder in it makes string.Format throw FormatException.
            string message = string.Format(_language.GetTranslation(_translationKeys["StartNotificationString"]), _appName);
            if (message != null)
            {
                _taskbarIcon.ShowBalloonTip(_appName, message, BalloonIcon.Info);
            }
        }

        private void InitIcons()
        {
            _iconHandles = new Dictionary<string, Icon>();
            // The icon is read from the AntiBrowserSpy.Commons assembly's resources through a WPF
            // pack URI.
            var resource = Application.GetResourceStream(new System.Uri("pack://application:,,,/AntiBrowserSpy.Commons;component/Resources/Icons/icon.ico"));

            if (resource != null)
            {
                Stream iconStream = resource.Stream;
                // Icon(Stream, Size) picks the image in the .ico file closest to the system's
                // small icon size, which is the size the tray shows.
                _iconHandles.Add("QuickLaunch", new Icon(iconStream, System.Windows.Forms.SystemInformation.SmallIconSize));
            }
        }
    }
}
