/*
 * Asks a yes/no cleanup question for one browser type and cleaning data type. Either answer
 * publishes a CleanupQuestionResponseEvent carrying the answer and both values, then closes the
 * view. When the view loads, keyboard focus is moved to its DeleteBackupButton.
 */
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.View.Messages;
using Easy.MessageHub;
using System;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class CleanupQuestionViewModel : MessageContentViewModelBase
    {
        private readonly BrowserType _browserType;
        private readonly CleaningDataType _cleaningDataType;
        private readonly Action _closeMessageViewAction;

        public ICommand NoCommand { get; }
        public ICommand YesCommand { get; }

        public CleanupQuestionViewModel(IMessageHub messageHub, BrowserType browserType, CleaningDataType cleaningDataType, Action closeMessageViewAction) : base(messageHub)
        {
            _browserType = browserType;
            _cleaningDataType = cleaningDataType;
            _closeMessageViewAction = closeMessageViewAction;

            NoCommand = new RelayCommand(No);
            YesCommand = new RelayCommand(Yes);
        }

        private void Yes(object obj)
        {
            // The event is published before the close action runs.
            MessageHub.PublishOnUIThread(new CleanupQuestionResponseEvent(true, _browserType, _cleaningDataType));
            _closeMessageViewAction();
        }

        private void No(object obj)
        {
            MessageHub.PublishOnUIThread(new CleanupQuestionResponseEvent(false, _browserType, _cleaningDataType));
            _closeMessageViewAction();
        }

        protected override void OnViewLoaded(object view)
        {
            // The focus line below assumes the loaded view is a MessageView whose content is a
            // CleanupQuestionView; any other view makes the chained casts throw a
            // NullReferenceException.
            base.OnViewLoaded(view);

            ((view as MessageView).MessageContentControl.Content as CleanupQuestionView).DeleteBackupButton.Focus();
        }
    }
}
