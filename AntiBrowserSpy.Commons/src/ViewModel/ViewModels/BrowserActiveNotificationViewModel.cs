using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorroVia.Core.Interfaces;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Model;

namespace AntiBrowserSpy.Commons.ViewModel.ViewModels
{
    /// <summary>
    /// ViewModel for the browser active notification
    /// </summary>
    public sealed class BrowserActiveNotificationViewModel : BaseViewModel
    {
        private readonly ActiveBrowserTimer _activeBrowserTimer;
        private readonly AppSettings _appSettings;

        /// <summary>
        /// Event for the result passthrough
        /// </summary>
        /// <param name="result"></param>
        public delegate void BrowserActiveNotificationResultHandler(BrowserActiveNotificationResult result);

        /// <summary>
        /// Factory to create the view model for given notification settings
        /// </summary>
        public delegate BrowserActiveNotificationViewModel Factory(BrowserActiveNotificationSettings browserActiveNotificationSettings);

        /// <summary>
        /// Event for the result passthrough
        /// </summary>
        public event BrowserActiveNotificationResultHandler Result;

        /// <summary>
        /// Models for selected browsers
        /// </summary>
        public ObservableCollection<BrowserModel> BrowserModels { get; }

        /// <summary>
        /// Notification setup
        /// </summary>
        public BrowserActiveNotificationSettings NotificationSettings { get; }

        #region Commands

        /// <summary>
        /// Command to close all running browsers
        /// </summary>
        public ICommand CloseCommand { get; }

        /// <summary>
        /// Command to skip this session
        /// </summary>
        public ICommand SkipCommand { get; }

        /// <summary>
        /// Command to ignore this browser
        /// </summary>
        public ICommand IgnoreCommand { get; }

        /// <summary>
        /// The command to cancel this notification
        /// </summary>
        public ICommand CancelCommand { get; }

        #endregion

        #region Settings

        /// <summary>
        /// Flag to define if we should show a notification before we fingerprint the user when he starts a browser
        /// </summary>
        public bool ShowActiveBrowserNotification
        {
            // Writes straight into the shared AppSettings. Nothing here saves the change.
            get => _appSettings.GuardStealthBrowserShowActiveBrowserNotification;
            set
            {
                _appSettings.GuardStealthBrowserShowActiveBrowserNotification = value;
                InvokePropertyChanged();
            }
        }

        #endregion

        /// <inheritdoc />
        public BrowserActiveNotificationViewModel(AppSettings settings, BrowserActiveNotificationSettings browserActiveNotificationSettings)
        {
            _appSettings = settings;
            NotificationSettings = browserActiveNotificationSettings;

            // The timer gets its own list copy, and Browsers is enumerated again below. A null
            // Browsers throws here.
            _activeBrowserTimer = new ActiveBrowserTimer(NotificationSettings.Browsers.ToList());
            _activeBrowserTimer.AllBrowserInactive += OnAllBrowserInactive;

            // Create browser models
            BrowserModels = new ObservableCollection<BrowserModel>();
            foreach (var browser in NotificationSettings.Browsers)
            {
                BrowserModels.Add(new BrowserModel(browser));
            }

            // Commands
            CloseCommand = new RelayCommand(CloseBrowsers);
            IgnoreCommand = new RelayCommand(Ignore);
            SkipCommand = new RelayCommand(Skip);
            CancelCommand = new RelayCommand(Cancel);
        }

        /// <summary>
        /// Stops the timer before raising the result, so AllBrowserClosed is raised only once.
        /// </summary>
        private void OnAllBrowserInactive()
        {
            StopTimer();
            Result?.Invoke(BrowserActiveNotificationResult.AllBrowserClosed);
        }

        /// <summary>
        /// Stopping the timer first means the browsers closing afterwards does not also raise
        /// AllBrowserClosed.
        /// </summary>
        private void CloseBrowsers(object obj)
        {
            StopTimer();
            Result?.Invoke(BrowserActiveNotificationResult.Close);
        }

        /// <summary>
        /// Cancel, Skip and Ignore leave the timer running, so AllBrowserClosed can still follow
        /// one of these results.
        /// </summary>
        private void Cancel(object obj)
        {
            Result?.Invoke(BrowserActiveNotificationResult.Cancel);
        }

        private void Skip(object obj)
        {
            Result?.Invoke(BrowserActiveNotificationResult.Skip);
        }

        private void Ignore(object obj)
        {
            Result?.Invoke(BrowserActiveNotificationResult.Ignore);
        }

        /// <summary>
        /// The handler is detached before Dispose so no AllBrowserClosed result can be raised from
        /// this timer afterwards.
        /// </summary>
        private void StopTimer()
        {
            _activeBrowserTimer.AllBrowserInactive -= OnAllBrowserInactive;
            _activeBrowserTimer.Dispose();
        }
    }
}
