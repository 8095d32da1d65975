/*
 * Each instance is the menu entry for one browser within one menu group, and it reads its counts
 * from the shared BrowserViewModel. The constructor subscribes to setting, cleaning and
 * recommendation events on the hub and to the selection service's confirmation event. Each handler
 * rereads only the count that matches this entry's group, then publishes a
 * MenuButtonHintChangedEvent so the group's button can re-evaluate its hint. Navigate asks the
 * selection service before it publishes anything. Dispose has to be called to drop all four
 * subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.ViewModel.ViewModels.Interfaces;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    /// <summary>
    /// Menu entry for one browser in a menu group; InteractionNeeded drives the hint marker and is
    /// kept in step with the browser view model's counts.
    /// </summary>
    public sealed class BrowserMenuItemViewModel : AntiBrowserSpyBaseViewModel, IMenuItemViewModel, IHasInteractionNeededProperty, IDisposable
    {
        /// <summary>
        /// Takes the two values that differ per entry; the log, hub and selection service are the
        /// remaining constructor parameters.
        /// </summary>
        public delegate BrowserMenuItemViewModel Factory(BrowserViewModel browserViewModel, MenuGroup menuGroup);

        /// <summary>
        /// The ids returned by Subscribe are kept because Dispose needs them to unsubscribe each
        /// handler.
        /// </summary>
        private readonly Guid _settingValueChangedSubscription;
        private readonly Guid _cleaningValueChangedSubscription;
        private readonly Guid _recommendationChangedSubscription;

        private readonly BrowserViewModel _browserViewModel;
        private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;
        /// <summary>
        /// Chooses the count behind InteractionNeeded: Cleaning uses the not-cleaned count, and
        /// every other group uses the not-recommended count.
        /// </summary>
        private readonly MenuGroup _menuGroup;
        private bool _interactionNeeded;

        public string Title => _browserViewModel.BrowserType.ToString();

        public BrowserType BrowserType => _browserViewModel.BrowserType;

        public UserControl Icon => IconHelper.GetIconForBrowser(_browserViewModel.BrowserType);

        public UserControl IconUnchecked => IconHelper.GetIconForBrowser(_browserViewModel.BrowserType);

        public bool InteractionNeeded
        {
            get => _interactionNeeded;
            set => SetProperty(ref _interactionNeeded, value);
        }

        /// <summary>
        /// Has no backing field and asks the service on every read, so OnSessionBrowserConfirmed
        /// raises its change notification to make bindings read it again.
        /// </summary>
        public bool IsSessionBrowserProBadgeVisible => _sessionBrowserSelectionService.IsBrowserProGated(BrowserType);

        public ICommand NavigateCommand { get; set; }

        public BrowserMenuItemViewModel(
            IAbLog log,
            IMessageHub messageHub,
            ISessionBrowserSelectionService sessionBrowserSelectionService,
            BrowserViewModel browserViewModel,
            MenuGroup menuGroup)
            : base(log, messageHub)
        {
            _browserViewModel = browserViewModel;
            _sessionBrowserSelectionService = sessionBrowserSelectionService;
            _menuGroup = menuGroup;

            _settingValueChangedSubscription = MessageHub.Subscribe<SettingValueChangedEvent>(OnSettingValueChanged);
            _cleaningValueChangedSubscription = MessageHub.Subscribe<CleaningValueChangedEvent>(OnCleaningValueChanged);
            _recommendationChangedSubscription = MessageHub.Subscribe<RecommendationChangedEvent>(OnRecommendationChanged);

            NavigateCommand = new RelayCommand(Navigate);
            // A plain .NET event, detached again in Dispose.
            _sessionBrowserSelectionService.SessionBrowserConfirmed += OnSessionBrowserConfirmed;

            // The marker follows not-cleaned cleanings in the cleaning group and not-recommended
            // settings otherwise.
            if (menuGroup == MenuGroup.Cleaning)
            {
                // For example, 3 not-cleaned options give true and 0 give false; only the sign of
                // the count matters.
                InteractionNeeded = _browserViewModel.NotCleanedCleaningOptionCount > 0;
            }
            else
            {
                InteractionNeeded = _browserViewModel.NotRecommendedSettingCount > 0;
            }
        }

        /// <summary>
        /// Not filtered by browser, since a recommendation change can affect every browser; only
        /// the changed kind of count is reread.
        /// </summary>
        private void OnRecommendationChanged(RecommendationChangedEvent message)
        {
            if (message.RecommendationChangeType == RecommendationChangeType.Cleaning)
            {
                if (_menuGroup == MenuGroup.Cleaning)
                    InteractionNeeded = _browserViewModel.NotCleanedCleaningOptionCount > 0;
                // Published whatever this entry's group is. Every entry handles this event, so one
                // recommendation change with five entries yields five hint events for the Cleaning
                // group.
                MessageHub.PublishOnUIThread(new MenuButtonHintChangedEvent(MenuGroup.Cleaning));
            }
            else
            {
                if (_menuGroup != MenuGroup.Cleaning)
                    InteractionNeeded = _browserViewModel.NotRecommendedSettingCount > 0;
                MessageHub.PublishOnUIThread(new MenuButtonHintChangedEvent(MenuGroup.Setting));
            }
        }

        private void OnSettingValueChanged(SettingValueChangedEvent message)
        {
            // Unlike recommendation changes, setting changes are handled only for this entry's own
            // browser.
            if (message.BrowserType == BrowserType)
            {
                // Reads the count after BrowserViewModel updates it; this relies on that view
                // model's handler having run first for the same event.
                if (_menuGroup != MenuGroup.Cleaning)
                    InteractionNeeded = _browserViewModel.NotRecommendedSettingCount > 0;
                // Also published by cleaning-group entries, which leave InteractionNeeded
                // unchanged, so the Setting button still gets its hint update.
                MessageHub.PublishOnUIThread(new MenuButtonHintChangedEvent(MenuGroup.Setting));
            }
        }

        private void OnCleaningValueChanged(CleaningValueChangedEvent message)
        {
            if (message.BrowserType == BrowserType)
            {
                // A setting-group entry for the same browser skips the reread, because its marker
                // follows setting counts only.
                if (_menuGroup == MenuGroup.Cleaning)
                    InteractionNeeded = _browserViewModel.NotCleanedCleaningOptionCount > 0;
                MessageHub.PublishOnUIThread(new MenuButtonHintChangedEvent(MenuGroup.Cleaning));
            }
        }

        public void Dispose()
        {
            // Unsubscribed here, otherwise the service's event keeps this instance alive.
            _sessionBrowserSelectionService.SessionBrowserConfirmed -= OnSessionBrowserConfirmed;
            // Each id is unsubscribed once, matching the three Subscribe calls in the constructor.
            MessageHub.Unsubscribe(_settingValueChangedSubscription);
            MessageHub.Unsubscribe(_cleaningValueChangedSubscription);
            MessageHub.Unsubscribe(_recommendationChangedSubscription);
        }

        private void OnSessionBrowserConfirmed(object? sender, EventArgs e)
        {
            // Only the name is raised; the new value comes from IsBrowserProGated when the binding
            // reads the property again.
            InvokePropertyChanged(nameof(IsSessionBrowserProBadgeVisible));
        }

        private void Navigate(object obj)
        {
            // No navigation until the session browser has been chosen at startup.
            if (_sessionBrowserSelectionService.RequiresStartupSelection)
            {
                return;
            }

            // A browser outside the allowed selection leads to the buy screen instead of its menu
            // group.
            if (!_sessionBrowserSelectionService.IsBrowserAllowed(BrowserType))
            {
                // The return that follows keeps a blocked browser from also opening its menu
                // group.
                MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
                return;
            }

            // The browser is passed as its type name string together with this entry's group, so
            // the same browser opens in either the setting or the cleaning view.
            MessageHub.PublishOnUIThread(new ShowMenuGroupEvent(_menuGroup, _browserViewModel.BrowserType.ToString()));
        }
    }
}
