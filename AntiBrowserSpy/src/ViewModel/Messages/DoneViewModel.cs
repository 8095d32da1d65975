/*
 * Shows a confirmation after a backup or restore, with a translated description chosen by the
 * action type. Its one button closes the message through the callback given at construction.
 * Unlike the question messages, it publishes no event.
 */
using AlbeLix.Commands;
using AbLanguage.Interface;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.View;
using AntiBrowserSpy.View.Messages;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class DoneViewModel : MessageContentViewModelBase
    {
        private readonly ILanguage _language;
        private readonly Action _closeMessageViewAction;
        private string _descriptionText;

        public string DescriptionText
        {
            get => _descriptionText;
            set => SetProperty(ref _descriptionText, value);
        }

        public ICommand DoneCommand { get; }

        public DoneViewModel(ILanguage language, MessageActionType messageActionType, Action closeMessageViewAction)
        {
            _language = language;
            _closeMessageViewAction = closeMessageViewAction;
            SetText(messageActionType);
            DoneCommand = new RelayCommand(Done);
        }

        /// <summary>
        /// Only Backup and Restore have a translation key here. For any other action type,
        /// DescriptionText is never assigned and stays null.
        /// </summary>
        private void SetText(MessageActionType messageActionType)
        {
            if (messageActionType == MessageActionType.Backup)
            {
                DescriptionText = _language.GetTranslation("AntiBrowserSpy.MessageView.Done.Backup.Description");
                return;
            }

            if (messageActionType == MessageActionType.Restore)
            {
                DescriptionText = _language.GetTranslation("AntiBrowserSpy.MessageView.Done.Restore.Description");
                return;
            }
        }

        /// <summary>
        /// Puts keyboard focus on the Done button when the view loads, so the keyboard acts on it
        /// at once. The casts assume a MessageView whose content is a DoneView and throw for any
        /// other host.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            var messageView = (MessageView)view;
            var doneView = (DoneView)messageView.MessageContentControl.Content;
            doneView.DoneButton.Focus();
        }

        /// <summary>
        /// Closing is the only effect. The caller's callback decides what happens to the hosting
        /// view.
        /// </summary>
        private void Done(object obj)
        {
            _closeMessageViewAction.Invoke();
        }
    }
}
