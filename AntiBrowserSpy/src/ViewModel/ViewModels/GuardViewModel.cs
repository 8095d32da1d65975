/*
 * Binds the guard's options to the UI. Each boolean property reads and writes a field of the
 * shared AppSettings, and each toggle command flips one property and logs the new value. The
 * browser-check and stealth-browser setters also start or stop the matching GuardService work on a
 * background task. The setting is stored and the change notification raised without waiting for
 * that work. Toggling the stealth browser depends on the variant's capability; without it, a
 * buy-screen event is published instead.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AbLog.Commons.Interfaces;
using AlbeLix.Commands;
using AlbeLix.Extensions.System.Threading.Tasks;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class GuardViewModel : AntiBrowserSpyBaseViewModel
    {
        private readonly GuardService _guardService;
        private readonly AppSettings _appSettings;

        private readonly IAppVariantInfoProvider _appVariantInfoProvider;

        /// <summary>
        /// The stored setting changes before the service call is queued, so a read right after the
        /// setter returns the new value while the start or stop may still be running.
        /// </summary>
        public bool IsBrowserCheckEnabled
        {
            get => _appSettings.GuardBrowserCheckEnabled;
            set
            {
                _appSettings.GuardBrowserCheckEnabled = value;

                // The task is not awaited, so the setter returns at once; the task is chained to
                // WithExceptionLogging with Log. Quick repeated toggles queue separate tasks whose
                // order of running is not enforced here.
                Task.Run(() =>
                {
                    if (value)
                    {
                        _guardService.StartBrowserCheck();
                    }
                    else
                    {
                        _guardService.StopBrowserCheck();
                    }
                }).WithExceptionLogging(Log);

                InvokePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the browser-check and stealth-browser setters, this one only stores the setting
        /// and notifies; it starts or stops no service work.
        /// </summary>
        public bool IsAutomaticBrowserCheckEnabled
        {
            get => _appSettings.GuardBrowserCheckOptimizeAutomatically;
            set
            {
                _appSettings.GuardBrowserCheckOptimizeAutomatically = value;

                InvokePropertyChanged();
            }
        }

        public bool IsShowOptimizedNotificationEnabled
        {
            get => _appSettings.GuardBrowserCheckShowOptimizedNotification;
            set
            {
                _appSettings.GuardBrowserCheckShowOptimizedNotification = value;

                InvokePropertyChanged();
            }
        }

        /// <summary>
        /// The extension gallery and the guard-handled extension entries read this property to
        /// decide whether StealthBrowser counts as active on Chromium-family browsers.
        /// </summary>
        public bool IsStealthBrowserEnabled
        {
            get => _appSettings.GuardStealthBrowserEnabled;
            set
            {
                _appSettings.GuardStealthBrowserEnabled = value;

                Task.Run(() =>
                {
                    if (value)
                    {
                        _guardService.StartStealthBrowser();
                    }
                    else
                    {
                        _guardService.StopStealthBrowser(false);
                    }
                }).WithExceptionLogging(Log);

                InvokePropertyChanged();
            }
        }

        public bool IsShowAnonymizedNotificationEnabled
        {
            get => _appSettings.GuardStealthBrowserShowAnonymizedNotification;
            set
            {
                _appSettings.GuardStealthBrowserShowAnonymizedNotification = value;

                InvokePropertyChanged();
            }
        }

        public bool IsShowActiveBrowserEnabled
        {
            get => _appSettings.GuardStealthBrowserShowActiveBrowserNotification;
            set
            {
                _appSettings.GuardStealthBrowserShowActiveBrowserNotification = value;

                InvokePropertyChanged();
            }
        }

        /// <summary>
        /// Read straight from the variant provider and never re-notified here, so the view sees the
        /// value it read when it bound.
        /// </summary>
        public bool AreProBadgesVisible => _appVariantInfoProvider.AreProBadgesVisible;


        public ICommand ToggleBrowserCheckCommand { get; }

        public ICommand ToggleAutomaticBrowserCheckCommand { get; }

        public ICommand ToggleOptimizedNotificationCommand { get; }

        public ICommand ToggleStealthBrowserCommand { get; }

        public ICommand ToggleAnonymizedNotificationCommand { get; }

        public ICommand ToggleIgnoreActiveBrowserCommand { get; }

        /// <summary>
        /// Each command is created once and reads the current property, negates it and writes it
        /// back through the setter, so the setter's service calls and notifications also run on the
        /// command path.
        /// </summary>
        public GuardViewModel(IMessageHub messageHub, IAbLog log, AppSettings appSettings, IAppVariantInfoProvider appVariantInfoProvider, GuardService guardService) : base(log, messageHub)
        {
            _guardService = guardService;
            _appSettings = appSettings;

            _appVariantInfoProvider = appVariantInfoProvider;

            ToggleBrowserCheckCommand = new RelayCommand(ToggleBrowserCheck);
            ToggleAutomaticBrowserCheckCommand = new RelayCommand(ToggleAutomaticBrowserCheck);
            ToggleOptimizedNotificationCommand = new RelayCommand(ToggleOptimizedNotification);
            ToggleStealthBrowserCommand = new RelayCommand(ToggleStealthBrowser);
            ToggleAnonymizedNotificationCommand = new RelayCommand(ToggleAnonymizedNotification);
            ToggleIgnoreActiveBrowserCommand = new RelayCommand(ToggleIgnoreActiveBrowser);
        }

        private void ToggleBrowserCheck(object obj)
        {
            IsBrowserCheckEnabled = !IsBrowserCheckEnabled;

            // The property is read again after the write, so the log shows the stored value;
            // turning the check on logs true.
            Log.Debug($"Toggled BrowserCheck ({IsBrowserCheckEnabled})");
        }

        private void ToggleAutomaticBrowserCheck(object obj)
        {
            IsAutomaticBrowserCheckEnabled = !IsAutomaticBrowserCheckEnabled;

            Log.Debug($"Toggled IsAutomaticBrowserCheckEnabled ({IsAutomaticBrowserCheckEnabled})");
        }

        private void ToggleOptimizedNotification(object obj)
        {
            IsShowOptimizedNotificationEnabled = !IsShowOptimizedNotificationEnabled;

            Log.Debug($"Toggled IsShowOptimizedNotificationEnabled ({IsShowOptimizedNotificationEnabled})");
        }

        private void ToggleStealthBrowser(object obj)
        {
            // When the capability is missing, the setting is left unchanged and nothing is logged;
            // only the buy-screen event is published.
            if (_appVariantInfoProvider.Capabilities.CanUseStealthBrowser)
            {
                IsStealthBrowserEnabled = !IsStealthBrowserEnabled;
                // Published after the setter has stored the new value, so extension entries bound
                // to this guard re-read their installed state and see the change.
                MessageHub.PublishOnUIThread(new RefreshExtensionStatusEvent());

                Log.Debug($"Toggled IsStealthBrowserEnabled ({IsStealthBrowserEnabled})");
            }
            else
            {
                MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
            }
        }

        private void ToggleAnonymizedNotification(object obj)
        {
            IsShowAnonymizedNotificationEnabled = !IsShowAnonymizedNotificationEnabled;

            Log.Debug($"Toggled IsShowAnonymizedNotificationEnabled ({IsShowAnonymizedNotificationEnabled})");
        }

        private void ToggleIgnoreActiveBrowser(object obj)
        {
            IsShowActiveBrowserEnabled = !IsShowActiveBrowserEnabled;

            Log.Debug($"Toggled ToggleIgnoreActiveBrowser ({IsShowActiveBrowserEnabled})");
        }
    }
}
