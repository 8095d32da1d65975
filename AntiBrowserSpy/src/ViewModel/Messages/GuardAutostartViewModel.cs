/*
 * Backs a message dialog with yes, no and cancel commands. Yes and No publish a
 * GuardAutostartResultEvent carrying true or false and then close the dialog through the callback
 * from its creator, while Cancel only closes it. The "don't show again" flag is read from and
 * written straight to the application settings.
 */
using AlbeLix.Commands;
using AntiBrowserSpy.Model.Events;
using Caliburn.Micro;
using System;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public class GuardAutostartViewModel : MessageContentViewModelBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Action _closeMessageViewAction;

        /// <summary>
        /// Stored in the shared settings rather than a field; each set also publishes
        /// HideGuardAutostartDialogChangedEvent on the UI thread so other listeners can react.
        /// </summary>
        public bool DontShowAgain
        {
            get => App.Settings.HideGuardAutostartDialog;
            set
            {
                App.Settings.HideGuardAutostartDialog = value;
                _eventAggregator.BeginPublishOnUIThread(new HideGuardAutostartDialogChangedEvent());
                NotifyOfPropertyChange();
            }
        }

        public ICommand YesCommand { get; set; }
        public ICommand NoCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public GuardAutostartViewModel(IEventAggregator eventAggregator, Action closeMessageViewAction)
        {
            _eventAggregator = eventAggregator;
            _closeMessageViewAction = closeMessageViewAction;
            YesCommand = new RelayCommand(Yes);
            NoCommand = new RelayCommand(No);
            CancelCommand = new RelayCommand(Cancel);
        }

        private void No(object obj)
        {
            _eventAggregator.BeginPublishOnUIThread(new GuardAutostartResultEvent(false));
            _closeMessageViewAction.Invoke();
        }

        /// <summary>
        /// Closes without publishing a result, so no GuardAutostartResultEvent reaches subscribers
        /// for a cancelled dialog.
        /// </summary>
        private void Cancel(object obj)
        {
            _closeMessageViewAction.Invoke();
        }

        private void Yes(object obj)
        {
            _eventAggregator.BeginPublishOnUIThread(new GuardAutostartResultEvent(true));
            _closeMessageViewAction.Invoke();
        }
    }
}
