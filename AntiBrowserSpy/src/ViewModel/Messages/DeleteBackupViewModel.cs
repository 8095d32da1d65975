/*
 * Asks whether one backup should be deleted and reports the answer over the message hub. Each
 * button publishes a response event carrying the backup's timestamp, then runs the close action
 * supplied by whoever opened the message.
 */
using Easy.MessageHub;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.View.Messages;
using AlbeLix.Commands;
using System;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class DeleteBackupViewModel : MessageContentViewModelBase
    {
        public ICommand NoCommand { get; }
        public ICommand YesCommand { get; }
        private readonly DateTime _timeStamp;
        private readonly Action _closeMessageViewAction;

        public DeleteBackupViewModel(IMessageHub messageHub, DateTime timeStamp, Action closeMessageViewAction) : base(messageHub)
        {
            _timeStamp = timeStamp;
            _closeMessageViewAction = closeMessageViewAction;
            NoCommand = new RelayCommand(No);
            YesCommand = new RelayCommand(Yes);
        }

        /// <summary>
        /// Publishing comes before closing, so subscribers receive the answer while the message is
        /// still open. The timestamp tells them which backup the answer refers to.
        /// </summary>
        private void Yes(object obj)
        {
            MessageHub.PublishOnUIThread(new DeleteBackupQuestionResponseEvent(true, _timeStamp));
            _closeMessageViewAction.Invoke();
        }

        private void No(object obj)
        {
            MessageHub.PublishOnUIThread(new DeleteBackupQuestionResponseEvent(false, _timeStamp));
            _closeMessageViewAction.Invoke();
        }

        /// <summary>
        /// Focuses the delete button once loaded. The casts assume a MessageView host whose content
        /// is a DeleteBackupView, and any other host makes them throw.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            var messageView = (MessageView)view;
            var deleteBackupView = (DeleteBackupView)messageView.MessageContentControl.Content;
            deleteBackupView.DeleteBackupButton.Focus();
        }
    }
}
