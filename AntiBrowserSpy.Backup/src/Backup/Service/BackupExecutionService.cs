/*
 * Runs one scheduled backup over the browsers listed in the stored backup settings and drives the
 * notifications that end the process. DoBackup records the execution time, then either backs up at
 * once when no listed browser is running or shows a browser-active notification. That
 * notification's close handler later backs up whichever browsers are no longer running. The
 * settings object is read once, changed in place and written back through the same endpoint.
 * Notifications are built on the dispatcher thread and matched to their close events by a random
 * message ID.
 */
namespace AntiBrowserSpy.Backup.Service
{
    using AbLog.Commons.Interfaces;
    using AbLanguage.Interface;

    using AbNotification.Model;

    using TorroVia.Core.Service;
    using TorroVia.Core.Endpoint;
    using TorroVia.Core.Interfaces;

    using AntiBrowserSpy.Backup.ViewModel.ViewModels;
    using AntiBrowserSpy.Commons.Helpers;
    using AntiBrowserSpy.Commons.Model;
    using AntiBrowserSpy.Commons.Service;
    using AntiBrowserSpy.Commons.ViewModel.ViewModels;
    using AntiBrowserSpy.Commons.View.Notifications;
    using AntiBrowserSpy.Backup.View.Notifications;

    using AlbeLix.Helpers;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Performs the scheduled backup and handles active-browser notifications.
    /// </summary>
    internal sealed class BackupExecutionService
    {
        private readonly ILanguage _language;
        private readonly NotificationService _notificationService;

        private readonly IBrowserFactory _browserFactory;

        private readonly BackupService _backupService;

        private readonly StorageEndpoint<ScheduledBackupSettings> _scheduledBackupSettingsEndPoint;
        private readonly ScheduledBackupSettings _scheduledBackupSettings;

        private readonly BrowserActiveNotificationViewModel.Factory _createBrowserActiveNotificationVm;
        private readonly BackupFinishedNotificationViewModel _backupFinishedNotificationViewModel;

        private readonly Dispatcher _dispatcher;

        public BackupExecutionService(
            ILanguage language,
            Dispatcher dispatcher,
            NotificationService notificationService,
            IBrowserFactory browserFactory,
            BackupService backupService,
            StorageEndpoint<ScheduledBackupSettings> scheduledBackupSettingsEndPoint,
            BrowserActiveNotificationViewModel.Factory createBrowserActiveNotificationVm,
            BackupFinishedNotificationViewModel backupFinishedNotificationViewModel)
        {
            _dispatcher = dispatcher;

            _language = language;

            _notificationService = notificationService;

            _browserFactory = browserFactory;

            _backupService = backupService;
            _scheduledBackupSettingsEndPoint = scheduledBackupSettingsEndPoint;
            // Read only once, here. DoBackup and the notification close handler both change this
            // same instance and write it back through the endpoint.
            _scheduledBackupSettings = _scheduledBackupSettingsEndPoint.Read();

            _createBrowserActiveNotificationVm = createBrowserActiveNotificationVm;
            _backupFinishedNotificationViewModel = backupFinishedNotificationViewModel;
        }

        /// <summary>
        /// Executes a backup, skipping active browsers according to scheduled settings.
        /// </summary>
        public void DoBackup()
        {
            List<IBrowser> browsers = GetBrowsers();

            // The time is recorded before anything runs, so it is saved even when the backup is
            // postponed. The completion flag starts as false and only a backup path sets it.
            _scheduledBackupSettings.ScheduleIntervalSetting.LastExecution = DateTimeProvider.Now;
            _scheduledBackupSettings.TaskCompletedOnAllBrowsers = false;

            // A single running browser postpones the whole backup. For example, with two
            // configured browsers and one of them open, neither is backed up here.
            if (browsers.Any(x => x.IsActive()))
            {
                ShowBrowserActiveNotification(browsers);
            }
            else
            {
                _backupService.CreateBackup(browsers, _scheduledBackupSettings.GetDecryptedPassword(), true);
                // Checked again after the backup, so it is true only if no browser is running
                // afterwards. For an empty list, All returns true and the run counts as complete.
                _scheduledBackupSettings.TaskCompletedOnAllBrowsers = browsers.All(x => !x.IsActive());
                ShowBackupFinishedNotification();
            }

            // On the notification path, this saves the time with the flag still false. The close
            // handler saves again after its own backup.
            _scheduledBackupSettingsEndPoint.Write(_scheduledBackupSettings);
        }

        /// <summary>
        /// Shows the notification notifying the user that an active browser was detected.
        /// </summary>
        private void ShowBrowserActiveNotification(List<IBrowser> browsers)
        {
            _dispatcher.Invoke(() =>
            {
                // Ties this notification to its NotificationClosed event. The handler below is
                // attached to the shared service and receives every close, so it needs the ID to
                // tell them apart.
                int messageId = new Random().Next();

                BrowserActiveNotificationViewModel messageViewModel = _createBrowserActiveNotificationVm(
                    new BrowserActiveNotificationSettings()
                    {
                        Browsers = browsers.Where(x => x.IsActive()),
                        AppName = _language.GetTranslation("AntiBrowserSpy.Backup.AppName"),
                        Description = _language.GetTranslation("AntiBrowserSpy.Notification.Backup.BrowserActive"),
                        ShowCloseBrowserButton = true,
                        ShowCancelButton = true
                    });

                BrowserActiveNotification messageView = new BrowserActiveNotification()
                {
                    DataContext = messageViewModel
                };

                // Runs off the UI thread so that closing browsers does not block the dispatcher.
                // Only Close and AllBrowserClosed close browsers; any other result just clears the
                // notification.
                messageViewModel.Result += (result) =>
                {
                    Task.Run(() =>
                    {
                        switch (result)
                        {
                            case BrowserActiveNotificationResult.Close:
                            case BrowserActiveNotificationResult.AllBrowserClosed:
                                // ToList takes a snapshot of the running browsers before any of
                                // them is closed.
                                foreach (IBrowser browser in browsers.Where(x => x.IsActive()).ToList())
                                {
                                    browser.CloseBrowser();
                                }
                                break;

                            default:
                                break;
                        }

                        _dispatcher.Invoke(() =>
                        {
                            _notificationService.ClearCurrentNotification();
                        });
                    });
                };

                // For example, with browser A still running and B closed, only B is backed up and
                // the flag stays false because A is still running. If every browser is still
                // running, nothing is backed up and the process shuts down.
                _notificationService.NotificationClosed += (NotificationClosedEventArgs e) =>
                {
                    if (messageId == e.MessageId)
                    {
                        if (browsers.Any(x => !x.IsActive()))
                        {
                            _backupService.CreateBackup(browsers.Where(bro => !bro.IsActive()).ToList(), _scheduledBackupSettings.GetDecryptedPassword(), true);
                            _scheduledBackupSettings.TaskCompletedOnAllBrowsers = browsers.All(x => !x.IsActive());
                            _scheduledBackupSettingsEndPoint.Write(_scheduledBackupSettings);
                            ShowBackupFinishedNotification();
                        }
                        else
                        {
                            _notificationService.Close();
                            Application.Current.Shutdown();
                        }
                    }
                };

                _notificationService.ShowNotification(
                    messageView,
                    60 * 1000,
                    messageId);
            });
        }

        /// <summary>
        /// Shows the notification notifying the user that the backup has finished.
        /// </summary>
        private void ShowBackupFinishedNotification()
        {
            _dispatcher.Invoke(() =>
            {
                int messageId = new Random().Next();

                BackupFinishedNotification customNotification = new BackupFinishedNotification()
                {
                    DataContext = _backupFinishedNotificationViewModel
                };

                // Closing this notice is where the successful run ends. The ID check ignores other
                // notifications closing on the shared service.
                _notificationService.NotificationClosed += (NotificationClosedEventArgs e) =>
                {
                    if (e.MessageId == messageId)
                    {
                        _notificationService.Close();
                        Application.Current.Shutdown();
                    }
                };

                _notificationService.ShowNotification(
                    customNotification,
                    10 * 1000,
                    messageId);
            });
        }

        private List<IBrowser> GetBrowsers()
        {
            // Creates one browser per configured type, then drops any type the factory returns
            // null for and any browser that is not installed. The result may be an empty list.
            return _scheduledBackupSettings.BrowserTypes.Select(x => _browserFactory.CreateBrowser(x))
                .ToList()
                .Where(x => x != null && x.IsInstalled())
                .ToList();
        }
    }
}
