/*
 * Backs a warning about browser preference synchronization that lists the given browsers and
 * offers Ignore and Deactivate answers plus a don't-show-again option. Each answer sets Result to
 * No or Yes, runs the close action, then resets Result to OK and drops the browser list. The
 * don't-show-again flag is stored in the shared AppSettings and announced with an
 * UpdateAppSettingsEvent naming the changed property.
 */
using TorroVia.Core.Enums;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using AlbeLix.Commands;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class PreferenceSyncViewModel : MessageContentViewModelBase
    {
        private readonly AppSettings _appSettings;
        private readonly Action _closeMessageViewAction;

        public IEnumerable<BrowserViewModel> BrowserViewModels { get; set; }
        public ICommand IgnoreCommand { get; }
        public ICommand DeactivateCommand { get; }

        public bool DoNotShowAgain
        {
            get
            {
                return _appSettings.HidePreferenceSyncronisationWarning;
            }
            set
            {
                _appSettings.HidePreferenceSyncronisationWarning = value;
                // The event names only the changed property; the value itself lives in the shared
                // AppSettings object.
                MessageHub.BeginPublishOnUIThread(new UpdateAppSettingsEvent(nameof(AppSettings.HidePreferenceSyncronisationWarning)));
                InvokePropertyChanged();
            }
        }

        public PreferenceSyncViewModel(IMessageHub messageHub,
                                       AppSettings appSettings,
                                       Action closeMessageViewAction,
                                       IEnumerable<BrowserViewModel> browserViewModels) : base(messageHub)
        {
            _appSettings = appSettings;
            _closeMessageViewAction = closeMessageViewAction;

            BrowserViewModels = browserViewModels;

            IgnoreCommand = new RelayCommand(Ignore);
            DeactivateCommand = new RelayCommand(Deactivate);
        }

        private void Ignore(object obj)
        {
            // The chosen result is visible only to code that reads Result while the close action
            // runs, because Reset sets it back to OK right afterwards.
            Result = MessageBoxResult.No;
            _closeMessageViewAction();
            Reset();
        }

        private void Deactivate(object obj)
        {
            Result = MessageBoxResult.Yes;
            _closeMessageViewAction();
            Reset();
        }

        /// <summary>
        /// Restores the defaults, so after closing the instance reports OK and holds no browsers.
        /// </summary>
        private void Reset()
        {
            Result = MessageBoxResult.OK;
            BrowserViewModels = null;
        }
    }
}
