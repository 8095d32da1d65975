/*
 * Shows a busy message while an action runs on the thread pool, and closes it only when two
 * conditions hold. The action must have ended, and a countdown of about two seconds must have
 * elapsed. Each of the two background paths sets its flag and calls CheckIfNeedToClose, and
 * whichever finishes second triggers the close on the dispatcher thread. Disposing stops the
 * countdown, drops the close action and makes both paths return early.
 */
using AbLanguage.Interface;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.View;
using AntiBrowserSpy.View.Messages;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class WorkInProgressViewModel : MessageContentViewModelBase
    {
        private readonly CancellationTokenSource _tokenSource;
        private readonly Dispatcher _dispatcher;
        private bool _animationRunning = true;
        private string _description;
        private Action _closeMessageViewAction;
        private readonly ILanguage _language;
        private string _title;
        private bool _jobDone;
        private bool _countdownOver;
        private bool _disposed;

        public bool AnimationRunning
        {
            get => _animationRunning;
            set => SetProperty(ref _animationRunning, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// The four parameters match the constructor's last four, so a caller supplies title,
        /// description and actions while the dispatcher and language come from elsewhere.
        /// </summary>
        public delegate WorkInProgressViewModel Factory(string title, string description, Action doStuff, Action closeMessageViewAction);

        public WorkInProgressViewModel(Dispatcher dispatcher, ILanguage language, string title, string description, Action doStuff, Action closeMessageViewAction)
        {
            _dispatcher = dispatcher;
            _language = language;
            _title = title;
            _description = description;
            _closeMessageViewAction = closeMessageViewAction;
            _tokenSource = new CancellationTokenSource();
            // Title and description arrive as translation keys and are replaced by their
            // translations here.
            SetText();

            // ContinueWith without options also runs when the action throws, so a failed action
            // still counts as done and lets the message close.
            Task.Run(doStuff).ContinueWith(_ =>
            {
                if (_disposed)
                {
                    return;
                }

                _jobDone = true;
                CheckIfNeedToClose();
            });

            // The token lets Dispose stop the countdown loop early.
            var countDownTask = Task.Run(CountDown, _tokenSource.Token);
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                AnimationRunning = false;
                // Clearing the action here means a close check already queued on the dispatcher
                // invokes nothing.
                _closeMessageViewAction = null;
                CancelTokenSource();
                DisposeTokenSource();
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// An already disposed token source is ignored rather than raising.
        /// </summary>
        private void CancelTokenSource()
        {
            try
            {
                _tokenSource.Cancel();
            }
            catch (ObjectDisposedException ex)
            {
            }
        }

        private void DisposeTokenSource()
        {
            try
            {
                _tokenSource.Dispose();
            }
            catch (ObjectDisposedException exception)
            {
            }
        }

        private void SetText()
        {
            Title = _language.GetTranslation(_title);
            Description = _language.GetTranslation(_description);
        }

        /// <summary>
        /// Both flags are read inside the dispatcher call, so the close always runs on the UI
        /// thread. The second _disposed check catches a dispose that happened while the call was
        /// queued.
        /// </summary>
        private void CheckIfNeedToClose()
        {
            if (_disposed)
            {
                return;
            }

            _dispatcher.Invoke(() =>
            {
                if (_disposed)
                {
                    return;
                }

                if (_jobDone && _countdownOver)
                {
                    _closeMessageViewAction?.Invoke();
                }
            });
        }

        private void CountDown()
        {
            var token = _tokenSource.Token;
            // 2000 milliseconds in steps of 100 gives twenty 100 ms sleeps, about two seconds,
            // with cancellation or disposal noticed within one step.
            for (var i = 2000; i > 0 && !token.IsCancellationRequested && !_disposed; i = i - 100)
            {
                Thread.Sleep(100);
            }

            if (_disposed || token.IsCancellationRequested)
            {
                return;
            }

            _countdownOver = true;
            CheckIfNeedToClose();
        }
    }
}
