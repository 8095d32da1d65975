/*
 * Backs the prompt shown when a closed browser has settings that are not at their recommended
 * values. Text and Subtext are translated again on every read. OptimizeCommand switches every
 * listed setting on a background task. Afterwards, on the UI thread, it optionally shows an
 * optimized notification with the same list and then clears the current prompt.
 * BrowserSettingViewModels must be set before the command runs; BrowserCheckService sets it in an
 * object initializer.
 */
namespace AntiBrowserSpy.Guard.ViewModel.ViewModels.BrowserCheck
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using AlbeLix.Commands;
    using AbDefault;
    using Service;
    using View.Notifications.BrowserCheck;

    internal class OptimizeNotificationViewModel
    {
        private readonly GuardNotificationService _guardNotificationService;

        public string Text => AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Guard.BrowserCheck");
        public string Subtext => AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Notification.Guard.Optimize");
        public List<BrowserSettingViewModel> BrowserSettingViewModels { get; set; }

        public ICommand OptimizeCommand { get; set; }

        public OptimizeNotificationViewModel(GuardNotificationService guardNotificationService)
        {
            _guardNotificationService = guardNotificationService;
            // The command parameter is ignored; Optimize always works on the full
            // BrowserSettingViewModels list.
            OptimizeCommand = new RelayCommand(Optimize);
        }

        private void Optimize(object obj)
        {
            Task.Run(() =>
            {
                foreach (var browserSettingViewModel in BrowserSettingViewModels)
                {
                    browserSettingViewModel.Setting.SwitchToRecommendation();
                }
            }).ContinueWith(e => { System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // The continuation runs even if switching a setting threw, because ContinueWith is
                // used without options.
                if (App.Settings.GuardBrowserCheckShowOptimizedNotification)
                {
                    var optimizedNotification = new OptimizedNotification
                    {
                        DataContext = new OptimizedNotificationViewModel
                        {
                            BrowserSettingViewModels = BrowserSettingViewModels
                        }
                    };
                    _guardNotificationService.ShowNotification(optimizedNotification, 5000);
                }

                // The prompt is cleared whether or not the optimized notification was shown, and
                // only after it was shown.
                _guardNotificationService.ClearCurrentNotification();
            });});

        }
    }
}
