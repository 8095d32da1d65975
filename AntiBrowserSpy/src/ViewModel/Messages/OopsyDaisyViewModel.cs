/*
 * Shows a failure message for a backup, restore, password restore or autostart, with a translated
 * description chosen by the failure type. Retry and Abort both close the message first and then
 * publish an event over the hub. The Backup type gets the backup retry or abort events. Every
 * other type gets the restore events, which carry the timestamp given at construction.
 */
using AlbeLix.Commands;
using AbLanguage.Interface;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.View;
using AntiBrowserSpy.View.Messages;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class OopsyDaisyViewModel : MessageContentViewModelBase
    {
        private readonly ILanguage _language;
        private readonly OopsyDaisyMessageType _oopsyDaisyMessageType;
        private readonly DateTime _timestamp;
        private readonly Action _closeMessageViewAction;
        private string _descriptionText;

        public string DescriptionText
        {
            get => _descriptionText;
            set => SetProperty(ref _descriptionText, value);
        }

        public ICommand AbortCommand { get; }
        public ICommand RetryCommand { get; }

        /// <summary>
        /// The timestamp is only used by the restore events. SetText runs here, so the description
        /// is fixed for the model's lifetime.
        /// </summary>
        public OopsyDaisyViewModel(ILanguage language, IMessageHub messageHub, OopsyDaisyMessageType oopsyDaisyMessageType, DateTime timestamp, Action closeMessageViewAction) : base(messageHub)
        {
            _language = language;
            _oopsyDaisyMessageType = oopsyDaisyMessageType;
            _timestamp = timestamp;
            _closeMessageViewAction = closeMessageViewAction;
            SetText();
            AbortCommand = new RelayCommand(Abort);
            RetryCommand = new RelayCommand(Retry);
        }

        /// <summary>
        /// Focuses Retry when the view loads, making retry the keyboard default. The casts assume a
        /// MessageView whose content is an OopsyDaisyView.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            var messageView = (MessageView)view;
            var oopsyDaisyView = (OopsyDaisyView)messageView.MessageContentControl.Content;
            oopsyDaisyView.RetryButton.Focus();
        }

        /// <summary>
        /// A type without a case here leaves DescriptionText null.
        /// </summary>
        private void SetText()
        {
            switch (_oopsyDaisyMessageType)
            {
                case OopsyDaisyMessageType.Backup:
                    DescriptionText = _language.GetTranslation("AntiBrowserSpy.MessageView.OopsyDaisy.Backup.Description");
                    break;

                case OopsyDaisyMessageType.Restore:
                    DescriptionText = _language.GetTranslation("AntiBrowserSpy.MessageView.OopsyDaisy.Restore.Description");
                    break;

                case OopsyDaisyMessageType.RestorePassword:
                    DescriptionText = _language.GetTranslation("AntiBrowserSpy.MessageView.OopsyDaisy.RestorePassword.Description");
                    break;

                case OopsyDaisyMessageType.Autostart:
                    DescriptionText = _language.GetTranslation("AntiBrowserSpy.MessageView.OopsyDaisy.Autostart.Description");
                    break;
            }
        }

        /// <summary>
        /// The view closes before the event is published, so handlers that open a new message see
        /// the frame already closed. RestorePassword and Autostart also fall through to
        /// RetryRestoreEvent.
        /// </summary>
        private void Retry(object obj)
        {
            _closeMessageViewAction.Invoke();

            if (_oopsyDaisyMessageType == OopsyDaisyMessageType.Backup)
            {
                MessageHub.PublishOnUIThread(new RetryBackupEvent());
                return;
            }

            MessageHub.PublishOnUIThread(new RetryRestoreEvent(_timestamp));
        }

        /// <summary>
        /// Mirrors Retry. Backup publishes AbortBackupEvent, and any other type publishes
        /// AbortRestoreEvent with the stored timestamp.
        /// </summary>
        private void Abort(object obj)
        {
            _closeMessageViewAction.Invoke();

            if (_oopsyDaisyMessageType == OopsyDaisyMessageType.Backup)
            {
                MessageHub.PublishOnUIThread(new AbortBackupEvent());
                return;
            }

            MessageHub.PublishOnUIThread(new AbortRestoreEvent(_timestamp));
        }
    }
}
