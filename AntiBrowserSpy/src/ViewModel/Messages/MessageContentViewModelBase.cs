/*
 * Common base for view models shown inside a message view. It holds the loaded view, a
 * MessageBoxResult that starts as OK, and a ViewLoadedCommand that records the view and calls the
 * overridable OnViewLoaded hook. Dispose follows the standard pattern, and subclasses release
 * their resources in Dispose(bool).
 */
using AlbeLix.Commands;
using AntiBrowserSpy.ViewModel.ViewModels;
using AbLog.Commons.Interfaces;
using Easy.MessageHub;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public abstract class MessageContentViewModelBase : AntiBrowserSpyBaseViewModel, IDisposable
    {
        public UserControl View { get; set; }
        public MessageBoxResult Result { get; set; }
        public ICommand ViewLoadedCommand { get; }

        protected MessageContentViewModelBase()
        {
            Result = MessageBoxResult.OK;

            ViewLoadedCommand = new RelayCommand(OnViewLoadedCommandExecuted);
        }

        protected MessageContentViewModelBase(IAbLog log, IMessageHub messageHub) : base(log, messageHub)
        {
            Result = MessageBoxResult.OK;

            ViewLoadedCommand = new RelayCommand(OnViewLoadedCommandExecuted);
        }

        /// <summary>
        /// These two constructors pass null for the log or message hub they do not take.
        /// </summary>
        protected MessageContentViewModelBase(IMessageHub messageHub) : this(null, messageHub)
        {

        }

        protected MessageContentViewModelBase(IAbLog log) : this(log, null)
        {

        }

        protected virtual void OnViewLoaded(object view)
        {

        }

        protected virtual void Dispose(bool disposing)
        {

        }

        /// <summary>
        /// A null parameter leaves View unchanged, and a non-null object that is not a UserControl
        /// sets View to null; OnViewLoaded receives the raw parameter in every case.
        /// </summary>
        private void OnViewLoadedCommandExecuted(object view)
        {
            if (view != null)
            {
                this.View = view as UserControl;
            }

            OnViewLoaded(view);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
