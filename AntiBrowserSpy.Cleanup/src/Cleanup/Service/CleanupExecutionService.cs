namespace AntiBrowserSpy.Cleanup.Service
{
    using AbLanguage.Interface;

    using AbNotification.Model;

    using TorroVia.Core.Service;
    using TorroVia.Core.Endpoint;
    using TorroVia.Core.Interfaces;

    using AntiBrowserSpy.Cleanup.View.Notifications;
    using AntiBrowserSpy.Cleanup.ViewModel.ViewModels;
    using AntiBrowserSpy.Commons.Helpers;
    using AntiBrowserSpy.Commons.Model;
    using AntiBrowserSpy.Commons.Service;
    using AntiBrowserSpy.Commons.ViewModel.ViewModels;
    using AntiBrowserSpy.Commons.View.Notifications;

    using AlbeLix.Helpers;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Performs the scheduled cleanup and handles active-browser notifications, as the backup
    /// program's BackupExecutionService does for the backup.
    /// </summary>
    internal sealed class CleanupExecutionService
    {
        private readonly ILanguage _language;
        private readonly NotificationService _notificationService;

        private readonly IBrowserFactory _browserFactory;

        private readonly RecommendationService _recommendationService;

        private readonly StorageEndpoint<ScheduledCleanupSettings> _scheduledCleanupSettingsEndPoint;
        private readonly ScheduledCleanupSettings _scheduledCleanupSettings;

        private readonly BrowserActiveNotificationViewModel.Factory _createBrowserActiveNotificationVm;
        private readonly CleaningResultViewModel.Factory _createCleaningResultVm;
        private readonly CleaningFinishedNotificationViewModel.Factory _createCleaningFinishedNotificationVm;

        private readonly Dispatcher _dispatcher;

        public CleanupExecutionService(
            ILanguage language,
            Dispatcher dispatcher,
            NotificationService notificationService,
            IBrowserFactory browserFactory,
            RecommendationService recommendationService,
            StorageEndpoint<ScheduledCleanupSettings> scheduledCleanupSettingsEndPoint,
            BrowserActiveNotificationViewModel.Factory createBrowserActiveNotificationVm,
            CleaningResultViewModel.Factory createCleaningResultVm,
            CleaningFinishedNotificationViewModel.Factory createCleaningFinishedNotificationVm)
        {
            _dispatcher = dispatcher;
            _language = language;
            _notificationService = notificationService;
            _browserFactory = browserFactory;
            _recommendationService = recommendationService;
            _scheduledCleanupSettingsEndPoint = scheduledCleanupSettingsEndPoint;
            _scheduledCleanupSettings = _scheduledCleanupSettingsEndPoint.Read();
            _createBrowserActiveNotificationVm = createBrowserActiveNotificationVm;
            _createCleaningResultVm = createCleaningResultVm;
            _createCleaningFinishedNotificationVm = createCleaningFinishedNotificationVm;
        }

        /// <summary>
        /// Cleans the chosen browsers; running browsers wait for the user's answer.
        /// </summary>
        public void DoCleanup()
        {
            List<IBrowser> browsers = GetBrowsers();

            _scheduledCleanupSettings.ScheduleIntervalSetting.LastExecution = DateTimeProvider.Now;
            _scheduledCleanupSettings.TaskCompletedOnAllBrowsers = false;

            if (browsers.Any(x => x.IsActive()))
            {
                ShowBrowserActiveNotification(browsers);
            }
            else
            {
                List<CleaningResultViewModel> results = CleanUp(browsers);
                _scheduledCleanupSettings.TaskCompletedOnAllBrowsers = browsers.All(x => !x.IsActive());
                ShowCleaningFinishedNotification(results);
            }

            _scheduledCleanupSettingsEndPoint.Write(_scheduledCleanupSettings);
        }

        /// <summary>
        /// Runs every cleaning of the browsers whose data type is recommended for cleaning.
        /// </summary>
        private List<CleaningResultViewModel> CleanUp(List<IBrowser> browsers)
        {
            var results = new List<CleaningResultViewModel>();
            foreach (IBrowser browser in browsers)
            {
                foreach (ICleaningStrategy cleaningStrategy in browser.GetCleaningStrategies())
                {
                    if (_recommendationService.GetCleaningRecommendation(cleaningStrategy.CleaningDataType, false))
                    {
                        results.Add(_createCleaningResultVm(browser.BrowserType, cleaningStrategy.CleaningDataType, cleaningStrategy.CleanUp()));
                    }
                }
            }

            return results;
        }

        private void ShowBrowserActiveNotification(List<IBrowser> browsers)
        {
            _dispatcher.Invoke(() =>
            {
                int messageId = new Random().Next();

                BrowserActiveNotificationViewModel messageViewModel = _createBrowserActiveNotificationVm(
                    new BrowserActiveNotificationSettings()
                    {
                        Browsers = browsers.Where(x => x.IsActive()),
                        AppName = _language.GetTranslation("AntiBrowserSpy.Cleaning.AppName"),
                        Description = _language.GetTranslation("AntiBrowserSpy.Notification.Cleaning.BrowserActive"),
                        ShowCloseBrowserButton = true,
                        ShowCancelButton = true
                    });

                BrowserActiveNotification messageView = new BrowserActiveNotification()
                {
                    DataContext = messageViewModel
                };

                // Browsers are closed off the UI thread; any other answer closes none.
                messageViewModel.Result += (result) =>
                {
                    Task.Run(() =>
                    {
                        if (result == BrowserActiveNotificationResult.Close)
                        {
                            foreach (IBrowser browser in browsers.Where(x => x.IsActive()).ToList())
                            {
                                browser.CloseBrowser();
                            }
                        }

                        _dispatcher.Invoke(() =>
                        {
                            _notificationService.ClearCurrentNotification();
                        });
                    });
                };

                // Only the browsers no longer running are cleaned; with all still running the
                // program ends without cleaning.
                _notificationService.NotificationClosed += (NotificationClosedEventArgs e) =>
                {
                    if (messageId == e.MessageId)
                    {
                        if (browsers.Any(x => !x.IsActive()))
                        {
                            List<CleaningResultViewModel> results = CleanUp(browsers.Where(x => !x.IsActive()).ToList());
                            _scheduledCleanupSettings.TaskCompletedOnAllBrowsers = browsers.All(x => !x.IsActive());
                            _scheduledCleanupSettingsEndPoint.Write(_scheduledCleanupSettings);
                            ShowCleaningFinishedNotification(results);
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
        /// The program ends when this notification closes.
        /// </summary>
        private void ShowCleaningFinishedNotification(List<CleaningResultViewModel> results)
        {
            _dispatcher.Invoke(() =>
            {
                int messageId = new Random().Next();

                CleaningFinishedNotification customNotification = new CleaningFinishedNotification()
                {
                    DataContext = _createCleaningFinishedNotificationVm(results)
                };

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

        /// <summary>
        /// Types without a browser class and browsers not installed are dropped.
        /// </summary>
        private List<IBrowser> GetBrowsers()
        {
            return _scheduledCleanupSettings.BrowserTypes.Select(x => _browserFactory.CreateBrowser(x))
                .Where(x => x != null && x.IsInstalled())
                .ToList();
        }
    }
}
