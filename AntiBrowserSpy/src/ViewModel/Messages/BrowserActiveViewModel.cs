/*
 * Shows which browsers are still running before a backup, restore or optimization, and resumes
 * that operation once they are closed. An ActiveBrowserTimer built from the given browsers raises
 * AllBrowserInactive when none is running; alternatively, CloseBrowser closes the active ones
 * itself. Both paths end in ContinueAfterClose, which closes the message view and publishes the
 * follow-up event matching MessageActionType. Abort closes the view without any follow-up event,
 * and disposing the view model disposes the timer.
 */
using AlbeLix.Commands;
using AlbeLix.Helpers;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class BrowserActiveViewModel : MessageContentViewModelBase
    {
        private readonly Dispatcher _dispatcher;
        private readonly Action _closeMessageViewAction;
        /// <summary>
        /// Owned by this view model and disposed in Dispose.
        /// </summary>
        private readonly ActiveBrowserTimer _activeBrowserTimer;

        private bool _disposed;

        public DateTime TimeStamp { get; }
        public List<BrowserViewModel> BrowserViewModels { get; }
        /// <summary>
        /// Snapshot of the browsers that were active at construction; it is not refreshed here.
        /// </summary>
        public ObservableCollection<BrowserViewModel> ActiveBrowserViewModels { get; }
        /// <summary>
        /// Passed on only to the backup follow-up event.
        /// </summary>
        public string Password { get; }
        public MessageActionType MessageActionType { get; }

        public ICommand AbortCommand { get; set; }
        public ICommand CloseBrowserCommand { get; set; }

        public BrowserActiveViewModel(
            IMessageHub messageHub,
            Dispatcher dispatcher,
            DateTime timeStamp,
            List<BrowserViewModel> browserViewModels,
            string password,
            MessageActionType messageActionType,
            Action closeMessageViewAction) : base(messageHub)
        {
            _dispatcher = dispatcher;
            _activeBrowserTimer = new ActiveBrowserTimer(browserViewModels.Select(x => x.GetBrowser()).ToList());
            _activeBrowserTimer.AllBrowserInactive += OnAllBrowserInactive;

            TimeStamp = timeStamp;
            BrowserViewModels = browserViewModels;
            ActiveBrowserViewModels = new ObservableCollection<BrowserViewModel>(browserViewModels.Where(x => x.IsActive));
            Password = password;
            MessageActionType = messageActionType;
            _closeMessageViewAction = closeMessageViewAction;

            AbortCommand = new RelayCommand(Abort);
            CloseBrowserCommand = new RelayCommand(CloseBrowser);
        }

        /// <summary>
        /// Unsubscribes first so that a further signal from the timer cannot continue the operation
        /// twice.
        /// </summary>
        private void OnAllBrowserInactive()
        {
            _activeBrowserTimer.AllBrowserInactive -= OnAllBrowserInactive;

            // ViewModel is not executed in UI-Thread, so we have to use Dispatcher to close the window
            DispatcherHelper.InvokeIfRequired(_dispatcher, () =>
            {
                ContinueAfterClose();
            });
        }

        private void Abort(object obj)
        {
            _closeMessageViewAction();
        }

        /// <summary>
        /// Detaches from the timer before closing, so that the timer seeing the browsers close does
        /// not also call ContinueAfterClose.
        /// </summary>
        private void CloseBrowser(object obj)
        {
            _activeBrowserTimer.AllBrowserInactive -= OnAllBrowserInactive;

            // The close commands run on a pool thread; the continuation uses the synchronization
            // context captured here, so it runs on the UI thread when the command is invoked from
            // the UI. Because no continuation options are given, it runs even if a close command
            // threw.
            Task.Run(() =>
            {
                // IsActive is checked again at this point instead of using the
                // ActiveBrowserViewModels snapshot.
                foreach (var browserViewModel in BrowserViewModels.Where(x => x.IsActive))
                {
                    browserViewModel.CloseCommand.Execute(null);
                }
            }).ContinueWith((task) =>
            {
                ContinueAfterClose();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The view is closed before the event is published; action types other than the three
        /// below only close the view.
        /// </summary>
        private void ContinueAfterClose()
        {
            _closeMessageViewAction();

            switch (MessageActionType)
            {
                case MessageActionType.Backup:
                    MessageHub.BeginPublishOnUIThread(new BackupAfterBrowserClosedEvent(BrowserViewModels, Password));
                    break;
                case MessageActionType.Restore:
                    MessageHub.BeginPublishOnUIThread(new RestoreAfterBrowserClosedEvent(TimeStamp));
                    break;
                case MessageActionType.Optimize:
                    MessageHub.BeginPublishOnUIThread(new OptimizeAfterBrowserClosedEvent(BrowserViewModels));
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Guard so that repeated Dispose calls dispose the timer only once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Dispose other managed resources.
                _activeBrowserTimer.Dispose();
            }

            _disposed = true;

            base.Dispose(disposing);
        }

        public delegate BrowserActiveViewModel Factory(DateTime timeStamp, List<BrowserViewModel> browserViewModels, string password, MessageActionType messageActionType, Action closeMessageViewAction);
    }
}
