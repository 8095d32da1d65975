/*
 * Lists one RecommendationCleaningViewModel for every CleaningDataType value and offers a command
 * that resets all recommendations to their defaults. The reset runs inside a progress dialog,
 * notifies the affected data types through the message hub, and then shows a done message.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public class RecommendationCleaningListViewModel : AntiBrowserSpyBaseViewModel
    {
        #region Fields

        private readonly RecommendationService _recommendationService;
        private readonly MessageDialogService _messageDialogService;
        private readonly RecommendationCleaningViewModel.Factory _createRecommendationCleaningVm;

        #endregion
        #region Properties
        public ObservableCollection<RecommendationCleaningViewModel> RecommendationCleaningViewModels { get; set; }
        #endregion

        #region Commands

        public ICommand ResetCommand { get; set; }

        #endregion

        #region Constructor & Destructor

        public RecommendationCleaningListViewModel(IMessageHub messageHub, RecommendationService recommendationService, 
            MessageDialogService messageDialogService, RecommendationCleaningViewModel.Factory recommendationCleaningVmFactory) : base(messageHub)
        {
            _recommendationService = recommendationService;
            _messageDialogService = messageDialogService;
            _createRecommendationCleaningVm = recommendationCleaningVmFactory;
            
            // The list is built before the command exists, so ResetAsync always finds it filled.
            InitRecommendationList();

            ResetCommand = new RelayCommand(async _ => await ResetAsync());
        }

        #endregion
        #region Methods

        private async Task ResetAsync()
        {
            Action processAction = () =>
            {
                _recommendationService.ResetToDefault();
                // Read after ResetToDefault, so only items whose cleaned state now differs from
                // the new default recommendation publish a RecommendationChangedEvent.
                // BrowserCleaningViewModel items with that data type refresh in response.
                foreach (var item in RecommendationCleaningViewModels.Where(x => !x.IsSetToRecommendation))
                    MessageHub.PublishOnUIThread(new RecommendationChangedEvent(item.CleaningDataType));
            };

            // The dialog service is given the reset action to run while the progress message is
            // shown. The done message follows once that await completes.
            await _messageDialogService.ShowRecommendationChangeInProgressMessage(processAction);
            await _messageDialogService.ShowDoneMessage(MessageActionType.ResetRecommendations);
        }

        private void InitRecommendationList()
        {
            RecommendationCleaningViewModels = new ObservableCollection<RecommendationCleaningViewModel>();

            foreach (CleaningDataType cleaningDataType in Enum.GetValues(typeof(CleaningDataType)))
                RecommendationCleaningViewModels.Add(_createRecommendationCleaningVm(cleaningDataType));
        }

        #endregion
    }
}
