/*
 * Collects a password to restore a backup. Restore closes the message and publishes the password
 * with the backup's timestamp, while Abort only closes. Both clear the stored timestamp and
 * password afterwards.
 */
using AlbeLix.Commands;
using Easy.MessageHub;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.View.Messages;
using System;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class PasswordViewModel : MessageContentViewModelBase
    {
        private readonly Action _closeMessageViewAction;
        private DateTime _backupTimestamp;
        public ICommand AbortCommand { get; set; }
        public ICommand RestoreCommand { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// A null timestamp becomes default(DateTime), which is DateTime.MinValue, the same value
        /// Reset writes.
        /// </summary>
        public PasswordViewModel(IMessageHub messageHub, DateTime? timeStamp, Action closeMessageViewAction) : base(messageHub)
        {
            AbortCommand = new RelayCommand(Abort);
            RestoreCommand = new RelayCommand(Restore);
            _backupTimestamp = timeStamp.GetValueOrDefault();
            _closeMessageViewAction = closeMessageViewAction;
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            var messageView = (MessageView)view;
            var deleteBackupView = (PasswordView)messageView.MessageContentControl.Content;
            deleteBackupView.PBox.Focus();
        }

        private void Abort(object obj)
        {
            _closeMessageViewAction.Invoke();
            Reset();
        }

        /// <summary>
        /// The event is created while the timestamp and password are still set. Reset runs only
        /// after publishing, so the event carries the entered values.
        /// </summary>
        private void Restore(object obj)
        {
            _closeMessageViewAction.Invoke();
            MessageHub.PublishOnUIThread(new RestoreWithPasswordEvent(_backupTimestamp, Password));
            Reset();
        }

        /// <summary>
        /// Clears the password after use, so a later restore starts with an empty one.
        /// </summary>
        private void Reset()
        {
            _backupTimestamp = DateTime.MinValue;
            Password = string.Empty;
        }
    }
}
