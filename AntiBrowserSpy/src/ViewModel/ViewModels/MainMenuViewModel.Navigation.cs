using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    /// <summary>
    /// Navigation of the main menu: the views the edition does not include open the buy screen
    /// instead, and the settings views have a menu of their own.
    /// </summary>
    public sealed partial class MainMenuViewModel
    {
        private static readonly string[] _settingsViews = { "SettingsView", "ApplicationSettingsView", "SubscriptionInfoView" };

        private void ShowView(object parameter)
        {
            if (IsMainMenuNavigationBlocked || parameter is not string viewName)
            {
                return;
            }

            if (!IsViewIncluded(viewName))
            {
                // RefreshMenuSelection, on the same event, snaps the selection back.
                MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
                return;
            }

            MessageHub.PublishOnUIThread(new ShowViewEvent(viewName));
        }

        private void ShowMenu(object parameter)
        {
            ShowView(CurrentSettingsView ?? _settingsViews[0]);
        }

        /// <summary>
        /// Follows every view request, from the menu or elsewhere, so the menu shows where the
        /// window is. ShowLastNoSettingView returns to CurrentView, the last view outside the
        /// settings.
        /// </summary>
        private void OnShowView(ShowViewEvent message)
        {
            if (string.IsNullOrWhiteSpace(message.ViewName)
                || (IsMainMenuNavigationBlocked && message.ViewName != GetBlockedFlowContentViewName()))
            {
                return;
            }

            var isSettingsView = _settingsViews.Contains(message.ViewName);
            ShowSettings = isSettingsView;
            SettingsChecked = isSettingsView;

            if (isSettingsView)
            {
                CurrentSettingsView = message.ViewName;
            }
            else
            {
                CurrentView = message.ViewName;
            }
        }

        private bool IsViewIncluded(string viewName)
        {
            switch (viewName)
            {
                case "BackupSchedulerView":
                case "CleaningSchedulerView":
                    return _capabilities.CanScheduleBackupAndCleanup;
                case "BackupView":
                case "DoCompleteBackupView":
                    return _capabilities.CanUseBackup;
                case "ExtensionGalleryView":
                    return _capabilities.CanUseStealthBrowser || _hasAnyUnrestrictedExtensions;
                default:
                    return true;
            }
        }
    }
}
