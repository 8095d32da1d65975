/*
 * Shows the app's modal message dialogs through one shared MessageViewModel. Every public Show
 * method builds its own content view model and gives it CloseMessageView as the way to close. It
 * then loads that view model into the shared MessageViewModel with a MessageViewType and calls
 * ShowMessage, which opens the view as a modal dialog and returns its MessageBoxResult. Because
 * every dialog reuses the one MessageViewModel, each call replaces the content it held before, and
 * the preparation step must come before ShowMessage. Show and hide events are published on the
 * event aggregator around each dialog.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AbGui.Controls.Dialogs.AbMessageBox;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.ViewModel.Messages;
using AntiBrowserSpy.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static Caliburn.Micro.EventAggregatorExtensions;
using AbDefault;

namespace AntiBrowserSpy.Service
{
    /// <summary>
    /// Holds no dialog state of its own; the content and header of whatever is shown live in the
    /// injected MessageViewModel.
    /// </summary>
    public class MessageDialogService
    {
        /// <summary>
        /// Passed into the content view models that take it, and used by ShowMessage for the show
        /// and hide events.
        /// </summary>
        private readonly Caliburn.Micro.IEventAggregator _eventAggregator;
        /// <summary>
        /// The single container reused by every dialog; its CloseMessageView method is handed to
        /// each content view model as its close callback.
        /// </summary>
        private readonly MessageViewModel _messageViewModel;
        /// <summary>
        /// Only forwarded to the content view models that take a log; this class writes nothing to
        /// it itself.
        /// </summary>
        private readonly IAbLog _log;

        public MessageDialogService(Caliburn.Micro.IEventAggregator eventAggregator, MessageViewModel messageViewModel, IAbLog log)
        {
            _eventAggregator = eventAggregator;
            _messageViewModel = messageViewModel;
            this._log = log;
        }

        public MessageBoxResult ShowRecommendationChangeInProgressMessage(Action dostuff)
        {
            // Title and description are translation keys, and this dialog passes string.Empty for
            // the description. dostuff is only passed through to the view model together with the
            // close callback.
            WorkInProgressViewModel workInProgressViewModel = new WorkInProgressViewModel("AntiBrowserSpy.MessageView.WorkInProgress.ResetRecommendations.Title", string.Empty, dostuff, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(workInProgressViewModel, MessageViewType.WorkInProgressMessage);
            return ShowMessage();
        }

        public MessageBoxResult ShowBackupInProgressMessage(Action dostuff)
        {
            // Same shape as the recommendation dialog but with a description key; the restore
            // dialog below passes string.Empty instead.
            WorkInProgressViewModel workInProgressViewModel = new WorkInProgressViewModel("AntiBrowserSpy.MessageView.WorkInProgress.Backup.Title", "AntiBrowserSpy.MessageView.WorkInProgress.BackupRestore.Description", dostuff, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(workInProgressViewModel, MessageViewType.WorkInProgressMessage);
            return ShowMessage();
        }

        public MessageBoxResult ShowRestoreInProgressMessage(Action dostuff)
        {
            WorkInProgressViewModel workInProgressViewModel = new WorkInProgressViewModel("AntiBrowserSpy.MessageView.WorkInProgress.Restore.Title", string.Empty, dostuff, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(workInProgressViewModel, MessageViewType.WorkInProgressMessage);
            return ShowMessage();
        }

        public MessageBoxResult ShowDoneMessage(MessageActionType messageActionType)
        {
            DoneViewModel doneViewModel = new DoneViewModel(messageActionType, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(doneViewModel, MessageViewType.DoneMessage);
            return ShowMessage();
        }

        /// <summary>
        /// timeStamp is nullable here, unlike in the delete-backup and active-browser dialogs, and
        /// is handed to PasswordViewModel as is.
        /// </summary>
        public MessageBoxResult ShowEnterPasswordMessage(DateTime? timeStamp)
        {
            PasswordViewModel passwordViewModel = new PasswordViewModel(_eventAggregator, timeStamp, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(passwordViewModel, MessageViewType.PasswordMessage);
            return ShowMessage();
        }

        public MessageBoxResult ShowDeleteBackupMessage(DateTime timeStamp)
        {
            DeleteBackupViewModel passwordViewModel = new DeleteBackupViewModel(_eventAggregator, timeStamp, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(passwordViewModel, MessageViewType.DeleteBackupMessage);
            return ShowMessage();
        }

        public MessageBoxResult ShowCleanupQuestionMessage(BrowserType browserType, CleaningDataType cleaningDataType)
        {
            CleanupQuestionViewModel cleanupQuestionViewModel = new CleanupQuestionViewModel(_eventAggregator, browserType, cleaningDataType, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(cleanupQuestionViewModel, MessageViewType.CleanupQuestion);
            return ShowMessage();
        }

        /// <summary>
        /// The browser list, password and action type are only forwarded; this method does not
        /// inspect them.
        /// </summary>
        public MessageBoxResult ShowActiveBrowserMessage(DateTime timeStamp, List<BrowserViewModel> browserViewModels, string password, MessageActionType messageActionType)
        {
            BrowserActiveViewModel browserActiveViewModel = new BrowserActiveViewModel(_eventAggregator, timeStamp, browserViewModels, password, messageActionType, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(browserActiveViewModel, MessageViewType.ActiveBrowserMessage);
            return ShowMessage();
        }

        /// <summary>
        /// The services come from the caller on each call rather than being held by this class, so
        /// each assistant dialog works with whatever instances are passed.
        /// </summary>
        public MessageBoxResult ShowAssistantMessage(IBrowserManagementService browserManagementService, RecommendationService recommendationService)
        {
            AssistantViewModel assistantViewModel = new AssistantViewModel(_eventAggregator, _log, browserManagementService, recommendationService, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(assistantViewModel, MessageViewType.Assistant);
            return ShowMessage();
        }

        public MessageBoxResult ShowExtensionWizardMessage(string titleKey, IEnumerable<ExtensionWizardPage> pages)
        {
            ExtensionWizardViewModel extensionWizardViewModel = new ExtensionWizardViewModel(_log, _eventAggregator, pages, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(extensionWizardViewModel, MessageViewType.ExtensionWizard);
            // The header is set after PrepareViewModel and holds the translated text of titleKey,
            // not the key itself; no other Show method writes HeaderText.
            _messageViewModel.HeaderText = AbstractApplication.Language.GetTranslation(titleKey);
            return ShowMessage();
        }

        public MessageBoxResult ShowUpsyDaisyMessage(UpsyDaisyMessageType type, DateTime timeStamp)
        {
            UpsyDaisyViewModel upsyDaisyViewModel = new UpsyDaisyViewModel(_eventAggregator, type, timeStamp, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(upsyDaisyViewModel, MessageViewType.UpsyDaisyMessage);
            return ShowMessage();
        }

        public MessageBoxResult ShowBrowserNotInstalledMessage()
        {
            BrowserNotInstalledViewModel viewModel = new BrowserNotInstalledViewModel(_messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(viewModel, MessageViewType.BrowserNotInstalledMessage);
            return ShowMessage();
        }

        public MessageBoxResult ShowBrowserCustomizeMessage(BrowserViewModel browserViewModel)
        {
            BrowserCustomizeViewModel viewModel = new BrowserCustomizeViewModel(_log, browserViewModel, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(viewModel, MessageViewType.BrowserCustomize);
            return ShowMessage();
        }

        public MessageBoxResult ShowPreferenceSyncActiveMessage(IEnumerable<BrowserViewModel> browserViewModels)
        {
            PreferenceSyncViewModel viewModel = new PreferenceSyncViewModel(_eventAggregator, _messageViewModel.CloseMessageView, browserViewModels);
            _messageViewModel.PrepareViewModel(viewModel, MessageViewType.PreferenceSyncMessage);
            return ShowMessage();
        }

        public MessageBoxResult ShowHackCheckAdvertisementMessage()
        {
            HackCheckAdvertisementViewModel viewModel = new HackCheckAdvertisementViewModel(_eventAggregator, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(viewModel, MessageViewType.Advertisement);
            // The telemetry event is recorded as the dialog is about to open, before the user has
            // done anything in it, with false as the third argument.
            AbTelemetry.AbTelemetryFacade.AddLocalEventTelemetry("advertisement", "hackcheck_banner_clicked", false);
            return ShowMessage();
        }

        public MessageBoxResult ShowOptimizeBrowserMessage(List<BrowserViewModel> browserViewModels, BackupService backupService, ExtensionGalleryViewModel extensionGalleryViewModel)
        {
            // backupService and extensionGalleryViewModel come from the caller and are only
            // forwarded to OptimizeBrowserViewModel.
            OptimizeBrowserViewModel viewModel = new OptimizeBrowserViewModel(_log, _eventAggregator, browserViewModels, backupService, extensionGalleryViewModel, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(viewModel, MessageViewType.OptimizeBrowserMessage);
            return ShowMessage();
        }

        public MessageBoxResult ShowScoreDetailsMessage(List<BrowserViewModel> browserViewModels, ScoreService scoreService)
        {
            ScoreDetailsViewModel viewModel = new ScoreDetailsViewModel(_log, _eventAggregator, browserViewModels, scoreService, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(viewModel, MessageViewType.ScoreDetails);
            return ShowMessage();
        }

        public MessageBoxResult ShowCookieDetailsMessage(List<BrowserViewModel> browserViewModels, CookieStatisticsService _cookieStatisticsService)
        {
            CookieDetailsViewModel viewmodel = new CookieDetailsViewModel(browserViewModels, _cookieStatisticsService, _messageViewModel.CloseMessageView);
            _messageViewModel.PrepareViewModel(viewmodel, MessageViewType.CookieDetails);
            return ShowMessage(); 
        }

        /// <summary>
        /// Opens whatever content was last prepared in the shared MessageViewModel, so it must
        /// follow a PrepareViewModel call.
        /// </summary>
        private MessageBoxResult ShowMessage()
        {
            object view = _messageViewModel.GetView();
            // Precondition: the view must be a FrameworkElement that already sits three Parent
            // levels below a Window. The casts throw if any step is not a FrameworkElement or a
            // Parent is null, and the as-cast gives null if the third ancestor is not a Window.
            DependencyObject window = (((FrameworkElement)((FrameworkElement)((FrameworkElement)view).Parent).Parent).Parent);
            // ShowMessageViewEvent goes out before the dialog opens and HideMessageViewEvent after
            // ShowDialog returns, so listeners see the two in that order around each dialog.
            _eventAggregator.PublishOnUIThread(new ShowMessageViewEvent());
            // This result becomes the return value of every public Show method.
            MessageBoxResult result = AbMessageBox.ShowDialog(window as Window, view as UserControl);
            _eventAggregator.PublishOnUIThread(new HideMessageViewEvent());
            return result;
        }
    }
}
