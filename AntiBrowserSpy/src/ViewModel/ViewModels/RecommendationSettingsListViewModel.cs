/*
 * Builds one RecommendationSettingViewModel per SettingType member through the injected factory
 * and exposes a command that resets all recommendations to their defaults. The reset runs inside
 * the in-progress dialog, and a done message follows. Changed settings are announced through
 * RecommendationChangedEvent, so each item view model and any browser setting view model of that
 * type reloads its state.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public class RecommendationSettingsListViewModel : AntiBrowserSpyBaseViewModel
    {
        #region Fields

        private readonly RecommendationService _recommendationService;
        private readonly MessageDialogService _messageDialogService;
        private readonly RecommendationSettingViewModel.Factory _createRecommendationSettingVm;

        #endregion Fields

        #region Properties

        public ObservableCollection<RecommendationSettingViewModel> RecommendationSettingViewModels { get; private set; }
        public ICommand ResetCommand { get; }

        #endregion Properties

        public RecommendationSettingsListViewModel(
            IMessageHub messageHub,
            RecommendationService recommendationService,
            MessageDialogService messageDialogService,
            RecommendationSettingViewModel.Factory recommendationSettingVmFactory) : base(messageHub)
        {
            _recommendationService = recommendationService;
            _messageDialogService = messageDialogService;
            _createRecommendationSettingVm = recommendationSettingVmFactory;

            InitRecommendationList();

            ResetCommand = new RelayCommand(async (_) => await ResetAsync());
        }

        #region Methods

        private async Task ResetAsync()
        {
            Action resetAction = () =>
            {
                _recommendationService.ResetToDefault();
                // Settings already at their default are skipped. The IsSetToRecommendation flags
                // still hold the pre-reset comparison because item view models only update when an
                // event reaches them, so the filter picks the settings the reset changed.
                foreach (var changedSetting in RecommendationSettingViewModels.Where(x => x.IsSetToRecommendation == false))
                {
                    MessageHub.PublishOnUIThread(new RecommendationChangedEvent(changedSetting.SettingType));
                }
            };

            await _messageDialogService.ShowRecommendationChangeInProgressMessage(resetAction);
            // Runs only after the in-progress dialog's task has completed.
            await _messageDialogService.ShowDoneMessage(MessageActionType.ResetRecommendations);
        }

        private void InitRecommendationList()
        {
            RecommendationSettingViewModels =  new ObservableCollection<RecommendationSettingViewModel>();

            // The declaration order of SettingType decides the display order; the list is created
            // once here and only this method assigns it.
            foreach (SettingType settingType in Enum.GetValues(typeof(SettingType)))
            {
                RecommendationSettingViewModels.Add(_createRecommendationSettingVm(settingType));
            }
        }

        #endregion Methods
    }
}
