/*
 * Shows one row per score area: settings, cleaning, backup and stealth browser. Each row has a
 * score computed by ScoreService over the given browsers, that area's ratio, a title resource key
 * and a click action. Scores are computed once, in the constructor. Each action publishes a
 * navigation event on the UI thread and closes the dialog. The backup and stealth browser actions
 * first check the app variant's capabilities at click time, and when the feature is not available
 * they publish a buy-screen event and leave the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AlbeLix.Commands;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class ScoreDetailsViewModel : MessageContentViewModelBase
    {
        private readonly ILanguage _language;
        private readonly IAppVariantInfoProvider _appVariantInfoProvider;
        private readonly ScoreService _scoreService;
        private readonly List<BrowserViewModel> _browserViewModels;
        private readonly Action _closeMessageViewAction;
        
        public ICommand CloseCommand { get; }

        public ObservableCollection<ScoreDetailViewModel> ScoreDetailViewModels { get; set; }

        public ScoreDetailsViewModel(
            IAbLog log,
            ILanguage language,
            IMessageHub messageHub,
            IAppVariantInfoProvider appVariantInfoProvider,
            ScoreService scoreService,
            List<BrowserViewModel> browserViewModels,
            Action closeMessageViewAction) : base(log, messageHub)
        {
            _language = language;
            _appVariantInfoProvider = appVariantInfoProvider;
            _scoreService = scoreService;
            _browserViewModels = browserViewModels;
            _closeMessageViewAction = closeMessageViewAction;
            CloseCommand = new RelayCommand(Close);
            Initialized();
        }

        private void Initialized()
        {
            // If the service returns fractional values, the int casts truncate them, so 72.9
            // becomes 72.
            ScoreDetailViewModels = new ObservableCollection<ScoreDetailViewModel>
            {
                new ScoreDetailViewModel(_language, (int)_scoreService.CalculateSettingsScore(_browserViewModels), (int)_scoreService.SettingsScoreRatio, "AntiBrowserSpy.Settings", CreateActionForSettingsScore()),
                new ScoreDetailViewModel(_language, (int)_scoreService.CalculateCleaningScore(_browserViewModels), (int)_scoreService.CleaningScoreRatio, "AntiBrowserSpy.Cleaning.Title", CreateActionForCleaningsScore()),
                new ScoreDetailViewModel(_language, (int)_scoreService.CalculateBackupScore(_browserViewModels), (int)_scoreService.BackupScoreRatio, "AntiBrowserSpy.Backup.Title", CreateActionForBackupScore()),
                new ScoreDetailViewModel(_language, (int)_scoreService.CalculateStealthBrowserScore(_browserViewModels), (int)_scoreService.StealthBrowserScoreRatio, "AntiBrowserSpy.Extensions.StealthBrowser.Title", CreateActionForStealthBrowserScore())
            };
        }

        private Action<object> CreateActionForSettingsScore()
        {
            // The target browser is chosen when the action is built, not when it is clicked. With
            // exactly one browser, that browser is used whatever its state. Otherwise the first
            // installed browser with a not-recommended setting is used, and if none matches, null
            // is passed as the browser name; an empty list also gives null.
            var browserToShow = _browserViewModels.Count == 1 ? _browserViewModels[0] : _browserViewModels.FirstOrDefault(y => y.IsInstalled && y.NotRecommendedSettingCount > 0); 
            return (x) =>
            {
                MessageHub.PublishOnUIThread(new ShowMenuGroupEvent(MenuGroup.Setting, browserToShow?.BrowserType.ToString()));
                _closeMessageViewAction();
            };
        }

        private Action<object> CreateActionForCleaningsScore()
        {
            // Same choice as for settings, but based on the count of cleaning options not yet
            // cleaned.
            var browserToShow = _browserViewModels.Count == 1 ? _browserViewModels[0] : _browserViewModels.FirstOrDefault(y => y.IsInstalled && y.NotCleanedCleaningOptionCount > 0);
            return (x) =>
            {
                MessageHub.PublishOnUIThread(new ShowMenuGroupEvent(MenuGroup.Cleaning, browserToShow?.BrowserType.ToString()));
                _closeMessageViewAction();
            };
        }

        private Action<object> CreateActionForBackupScore()
        {
            return (x) =>
            {
                // Capability is read at click time, so a change after the dialog opened is
                // honoured.
                if (!_appVariantInfoProvider.Capabilities.CanUseBackup)
                {
                    // The dialog is not closed on this path.
                    MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
                }
                else
                {
                    MessageHub.PublishOnUIThread(new ShowViewEvent("BackupView"));
                    _closeMessageViewAction();
                }
            };
        }

        private Action<object> CreateActionForStealthBrowserScore()
        {
            return (x) =>
            {
                // Same rule as the backup action, applied to the stealth browser feature.
                if (!_appVariantInfoProvider.Capabilities.CanUseStealthBrowser)
                {
                    MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
                }
                else
                {
                    MessageHub.PublishOnUIThread(new ShowViewEvent("ExtensionGalleryView"));
                    _closeMessageViewAction();
                }
            };
        }

        private void Close(object obj)
        {
            _closeMessageViewAction();
        }

        public delegate ScoreDetailsViewModel Factory(List<BrowserViewModel> browserViewModels, Action closeMessageViewAction);
    }
}
