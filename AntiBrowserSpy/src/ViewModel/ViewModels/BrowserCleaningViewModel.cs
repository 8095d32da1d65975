/*
 * Presents one cleaning strategy for one browser as a bindable item: its translated texts, whether
 * its data is cleaned, and whether that state matches the strategy's recommendation. Cleaning
 * starts either directly from PerformCleanupCommand or after SuggestCleanupCommand shows a
 * question dialog, whose answer returns as a CleanupQuestionResponseEvent on the message hub. A
 * run refreshes cookie statistics first when the data type is Cookies, calls the strategy, and
 * refreshes the strategy on success. It then raises notifications for the derived flags and
 * publishes CleaningValueChangedEvent. The two hub subscriptions made in the constructor stay
 * active until Dispose removes them.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AlbeLix.Extensions.System.Threading.Tasks;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class BrowserCleaningViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        #region Fields

        private readonly ICleaningStrategy _cleaningStrategy;
        private readonly ILanguage _language;
        private readonly MessageDialogService _messageDialogService;
        private readonly CookieStatisticsService _cookiesStatisticsService;
        private readonly string _translationBaseName;
        /// <summary>
        /// Subscription tokens are kept so Dispose can remove exactly these two handlers from the
        /// hub.
        /// </summary>
        private readonly Guid _recommendationChangedSubscription;
        private readonly Guid _cleanupQuestionResponseSubscription;
        /// <summary>
        /// Set by CleanAsync for the length of a run so that a second request during the run is
        /// ignored.
        /// </summary>
        private bool _isCleaning;

        #endregion
        #region Properties

        public ICommand PerformCleanupCommand { get; }
        public ICommand SuggestCleanupCommand { get; }

        /// <summary>
        /// True when the cleaned state differs from the recommendation. For example, recommendation
        /// true and IsCleaned false gives IsSetToRecommendation false, so InteractionNeeded is
        /// true.
        /// </summary>
        public bool InteractionNeeded => !IsSetToRecommendation;

        public BrowserType BrowserType { get; set; }
        public CleaningDataType CleaningDataType => _cleaningStrategy.CleaningDataType;
        public bool IsCleaned => _cleaningStrategy.IsCleaned;
        public bool IsCleaning
        {
            get => _isCleaning;
            private set
            {
                // Forces WPF to re-query CanExecute, so PerformCleanupCommand, whose condition is
                // !IsCleaning, is disabled as soon as a run starts and enabled again when it ends.
                if (SetProperty(ref _isCleaning, value))
                    CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Keys are built from the data type name. Cookies gives
        /// "AntiBrowserSpy.Cleanings.Cookies.Title", and likewise ".Description" and
        /// ".LongDescription".
        /// </summary>
        public string Title => _language.GetTranslation(_translationBaseName + ".Title");
        public string Description => _language.GetTranslation(_translationBaseName + ".Description");
        public string LongDescription => _language.GetTranslation(_translationBaseName + ".LongDescription");

        public bool IsSetToRecommendation => IsCleaned == _cleaningStrategy.GetRecommendation();
        /// <summary>
        /// Not cleaned but recommended. CouldBeCleaned below is the other uncleaned case, where the
        /// recommendation is false, so it is also a case where IsSetToRecommendation is true.
        /// </summary>
        public bool NeedsCleaning => !IsCleaned && _cleaningStrategy.GetRecommendation();
        public bool CouldBeCleaned => !IsCleaned && !_cleaningStrategy.GetRecommendation();
        #endregion

        #region Delegates

        /// <summary>
        /// Lets callers create instances by supplying only the two runtime values, which match the
        /// constructor's last two parameters.
        /// </summary>
        public delegate BrowserCleaningViewModel Factory(
            BrowserType browserType,
            ICleaningStrategy cleaningStrategy);
        #endregion
        #region Constructor & Destructor
        
        public BrowserCleaningViewModel(
            IAbLog log,
            ILanguage language,
            IMessageHub messageHub,
            MessageDialogService messageDialogService,
            CookieStatisticsService cookieStatisticsService,
            BrowserType browserType,
            ICleaningStrategy cleaningStrategy) : base(log, messageHub)
        {
            _language = language;
            _messageDialogService = messageDialogService;
            _cookiesStatisticsService = cookieStatisticsService;
            BrowserType = browserType;
            _cleaningStrategy = cleaningStrategy;
            
                // Enum.GetName yields the member name, for example "Cookies", which becomes the
                // last segment of every translation key.
                _translationBaseName = "AntiBrowserSpy.Cleanings." + Enum.GetName(typeof(CleaningDataType),
                _cleaningStrategy.CleaningDataType);
            
            _recommendationChangedSubscription = MessageHub.Subscribe<RecommendationChangedEvent>(OnRecommendationChanged);
            _cleanupQuestionResponseSubscription = MessageHub.Subscribe<CleanupQuestionResponseEvent>(OnCleanupQuestionResponse);

            // The command is enabled only while no run is in progress. Its action starts
            // CleanAsync without awaiting it and logs any exception.
            PerformCleanupCommand = new RelayCommand(_ => PerformCleanup(), _ => !IsCleaning);
            SuggestCleanupCommand = new RelayCommand(async _ => await SuggestCleanup());
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_recommendationChangedSubscription);
            MessageHub.Unsubscribe(_cleanupQuestionResponseSubscription);
        }

        #endregion
        #region Methods
        public void Refresh()
        {
            _cleaningStrategy.Refresh();
            RaiseStateChanged();
        }

        private void OnRecommendationChanged(RecommendationChangedEvent message)
        {
            // Only cleaning recommendations for this data type matter. The browser is not checked,
            // so every browser's item for that data type refreshes.
            if (message.RecommendationChangeType == RecommendationChangeType.Cleaning
                && message.CleaningDataType == _cleaningStrategy.CleaningDataType)
            {
                Refresh();
            }
        }

        private void OnCleanupQuestionResponse(CleanupQuestionResponseEvent message)
        {
            // Responses are broadcast to all items. Matching both browser and data type makes only
            // the item whose question was answered start cleaning, and only when the answer was
            // yes.
            if(message.BrowserType == BrowserType && message.CleaningDataType == _cleaningStrategy.CleaningDataType)
                if(message.DoCleanup)
                    CleanAsync().WithExceptionLogging(Log);
        }

        private void PerformCleanup()
        {
            CleanAsync().WithExceptionLogging(Log);
        }

        private async Task SuggestCleanup()
        {
            await _messageDialogService.ShowCleanupQuestionMessage(BrowserType,
                _cleaningStrategy.CleaningDataType);
        }

        /// <summary>
        /// Synchronous variant. It runs the strategy and the completion step on the calling thread
        /// and blocks that thread until the strategy returns.
        /// </summary>
        public void Clean()
        {
            if (IsCleaning)
            {
                Log?.Warn($"{_cleaningStrategy.CleaningDataType} cleaning for {BrowserType} is already running; ignoring request");
                return;
            }

            Log?.Info($"Initiating {_cleaningStrategy.CleaningDataType} cleaning for {BrowserType}...");
            CompleteCleaning(RunCleaning());
        }

        public async Task CleanAsync()
        {
            if (IsCleaning)
            {
                Log?.Warn($"{_cleaningStrategy.CleaningDataType} cleaning for {BrowserType} is already running; ignoring request");
                return;
            }

            Log?.Info($"Initiating {_cleaningStrategy.CleaningDataType} cleaning for {BrowserType}...");

            // Set before the first await so the command disables and any overlapping call returns
            // early at the check above.
            IsCleaning = true;

            try
            {
                // Task.Run keeps the strategy's work off the calling thread. ConfigureAwait(true)
                // resumes on the captured context, so CompleteCleaning and the IsCleaning reset
                // run there.
                var result = await Task.Run(RunCleaning).ConfigureAwait(true);
                CompleteCleaning(result);
            }
            catch (Exception ex)
            {
                Log?.Error($"{_cleaningStrategy.CleaningDataType} cleaning for {BrowserType} failed", ex);
            }
            finally
            {
                // Reset in finally so that a failed run still re-enables the command.
                IsCleaning = false;
            }
        }

        /// <summary>
        /// The five properties have no backing fields and read the strategy directly, so they must
        /// be re-notified whenever the strategy's state changes.
        /// </summary>
        private void RaiseStateChanged()
        {
            InvokePropertyChanged(nameof(IsCleaned));
            InvokePropertyChanged(nameof(IsSetToRecommendation));
            InvokePropertyChanged(nameof(InteractionNeeded));
            InvokePropertyChanged(nameof(NeedsCleaning));
            InvokePropertyChanged(nameof(CouldBeCleaned));
        }

        /// <summary>
        /// Runs on the thread pool when called from CleanAsync. The strategy is refreshed only
        /// after a successful cleanup, so IsCleaned reflects the new state before notifications go
        /// out.
        /// </summary>
        private bool RunCleaning()
        {
            PreCleanup();
            var result = _cleaningStrategy.CleanUp();

            if (result)
                _cleaningStrategy.Refresh();

            return result;
        }

        /// <summary>
        /// On failure only a warning is logged. No notifications are raised, so bound views keep
        /// showing the previous state.
        /// </summary>
        private void CompleteCleaning(bool result)
        {
            if (result)
            {
                RaiseStateChanged();

                // Published on the UI thread. CookieDomainListViewModel reloads its domain lists
                // when this event carries the Cookies data type.
                MessageHub.PublishOnUIThread(new CleaningValueChangedEvent(BrowserType, _cleaningStrategy.CleaningDataType));
            }
            else
            {
                Log?.Warn($"{_cleaningStrategy.CleaningDataType} cleaning for {BrowserType} was not successful");
            }
        }

        private void PreCleanup()
        {
            // Make sure cookie statistics is up to date before we start to clean up the cookies
            if (CleaningDataType == CleaningDataType.Cookies)
            {
                _cookiesStatisticsService.PullCookieDataFromDatabase(BrowserType);
            }
        }

        #endregion
    }
}
