/*
 * Backs the notification that offers to switch a closed browser's settings to their
 * recommendations. It holds its own copy of the settings. On OptimizeCommand it switches them all
 * on a background task, then, on the dispatcher, it may show an optimized notification bound to
 * this same view model and always clears the current notification.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using AlbeLix.Commands;
using AbLanguage.Interface;
using AbNotification.Interface;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.View.Notifications.BrowserCheck;
using AntiBrowserSpy.ViewModel.ViewModels;

namespace AntiBrowserSpy.ViewModel.ViewModels.Notifications.BrowserCheck
{
    public sealed class OptimizeNotificationViewModel
    {
        private readonly ILanguage _language;
        private readonly Dispatcher _dispatcher;
        private readonly AppSettings _appSettings;
        private readonly AbsNotificationService _notificationService;

        public string Text => _language.GetTranslation("AntiBrowserSpy.Guard.BrowserCheck");

        public string Subtext => _language.GetTranslation("AntiBrowserSpy.Notification.Guard.Optimize");

        public IEnumerable<BrowserSettingViewModel> BrowserSettingViewModels { get; }

        public ICommand OptimizeCommand { get; }

        public string AppNameSuffix { get; }

        public OptimizeNotificationViewModel(ILanguage language,
            Dispatcher dispatcher,
            AppSettings appSettings,
            IAppVariantInfoProvider appVariantInfoProvider,
            AbsNotificationService notificationService,
            IEnumerable<BrowserSettingViewModel> browserSettingViewModels)
        {
            _language = language;
            _dispatcher = dispatcher;
            _appSettings = appSettings;
            _notificationService = notificationService;

            AppNameSuffix = appVariantInfoProvider.AppNameSuffix;

            // Copies the incoming sequence, so later changes to the caller's collection do not
            // alter which settings this notification optimizes.
            BrowserSettingViewModels = new List<BrowserSettingViewModel>(browserSettingViewModels);
            OptimizeCommand = new RelayCommand(Optimize);
        }

        /// <summary>
        /// Switching runs off the UI thread, and the notification work runs in a continuation
        /// marshalled back through the dispatcher.
        /// </summary>
        private void Optimize(object obj)
        {
            _ = Task.Run(() =>
            {
                foreach (var item in BrowserSettingViewModels)
                {
                    item.SwitchToRecommendation();
                }
            }).ContinueWith(a =>
            {
                _dispatcher.InvokeIfRequiredSync(() =>
                {
                    // The setting is read when switching has finished, so a change made while the
                    // task runs is honoured.
                    if (_appSettings.GuardBrowserCheckShowOptimizedNotification)
                    {
                        var notification = new OptimizedNotification
                        {
                            DataContext = this
                        };
                        
                        _notificationService.ShowNotification(notification, 10000);
                    }
                    // Runs whether or not the optimized notification was shown above.
                    _notificationService.ClearCurrentNotification();
                });
            });
        }

        /// <summary>
        /// The factory takes only the settings list; its other constructor arguments are supplied
        /// by whatever creates the delegate.
        /// </summary>
        public delegate OptimizeNotificationViewModel Factory(IEnumerable<BrowserSettingViewModel> browserSettingViewModels);
    }
}
