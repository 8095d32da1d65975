/*
 * Shows the active and closing state of one browser, selected from the menu, and lets the user
 * close it. A ShowMenuGroupEvent turns the menu entry into a BrowserType and looks up the matching
 * installed browser. Later BrowserActiveEvent messages clear that browser's closing mark and
 * refresh the bound state. CloseBrowser marks the browser as closing, then runs its close command
 * on the thread pool. Dispose removes both message subscriptions.
 */
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.Messages;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class ActiveOverlayViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        /// <summary>
        /// Subscription tokens are kept only so Dispose can unsubscribe the handlers.
        /// </summary>
        private readonly Guid _showMenuGroupSubscription;
        private readonly Guid _browserActiveSubscription;

        private readonly IBrowserManagementService _browserManagementService;
        private BrowserViewModel _browserViewModel;
        /// <summary>
        /// Holds the browser types whose close was requested but which have not yet reported
        /// inactive; IsClosing is derived from it.
        /// </summary>
        private readonly List<BrowserType> _closingBrowsers = new();

        public ICommand CloseBrowserCommand { get; }

        /// <summary>
        /// False when no browser is selected, for example when the menu entry matched no installed
        /// browser.
        /// </summary>
        public bool IsActive => _browserViewModel?.IsActive ?? false;
        public string Name => _browserViewModel?.BrowserType.ToString();

        public bool IsClosing => _browserViewModel is not null && _closingBrowsers.Contains(_browserViewModel.BrowserType);

        public double BodyWidth => MessageViewModel.DefaultBodyWidth;

        public double HeaderHeight => MessageViewModel.DefaultHeaderHeight;

        public ActiveOverlayViewModel(
            IMessageHub messageHub,
            IBrowserManagementService browserManagementService)
            : base(messageHub)
        {
            _browserManagementService = browserManagementService;

            _showMenuGroupSubscription = MessageHub.Subscribe<ShowMenuGroupEvent>(OnShowMenuGroup);
            _browserActiveSubscription = MessageHub.Subscribe<BrowserActiveEvent>(OnBrowserActive);
            CloseBrowserCommand = new RelayCommand(CloseBrowser);
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_showMenuGroupSubscription);
            MessageHub.Unsubscribe(_browserActiveSubscription);
        }

        public void OnBrowserActive(BrowserActiveEvent message)
        {
            // A browser leaves the closing list only when it reports inactive; an active report
            // keeps it marked as closing.
            if (_closingBrowsers.Contains(message.BrowserType) && !message.IsActive)
            {
                _closingBrowsers.Remove(message.BrowserType);
            }

            // Notifications are raised only when the event concerns the browser currently shown.
            if (_browserViewModel is not null && _browserViewModel.BrowserType == message.BrowserType)
            {
                InvokePropertyChanged(nameof(IsActive));
                InvokePropertyChanged(nameof(IsClosing));
            }
        }

        public void OnShowMenuGroup(ShowMenuGroupEvent message)
        {
            // Entries that do not parse as a BrowserType are ignored and the previous browser
            // stays shown. If an entry parses but no installed browser matches, the field becomes
            // null, so IsActive is false and Name is null.
            if (Enum.TryParse<BrowserType>(message.MenuEntry, out var browserType))
            {
                _browserViewModel = _browserManagementService.GetAllInstalledBrowsers().FirstOrDefault(x => x.BrowserType == browserType);
                InvokePropertyChanged(nameof(IsActive));
                InvokePropertyChanged(nameof(Name));
                InvokePropertyChanged("Cursor");
                InvokePropertyChanged(nameof(IsClosing));
                InvokePropertyChanged(nameof(CloseBrowserCommand));
            }
        }

        private void CloseBrowser(object obj)
        {
            // Assumes a browser was selected first, since BrowserType is read without a null
            // check. The Contains check keeps repeated clicks from adding duplicates.
            if (!_closingBrowsers.Contains(_browserViewModel.BrowserType))
            {
                _closingBrowsers.Add(_browserViewModel.BrowserType);
                InvokePropertyChanged(nameof(IsClosing));
            }

            // Closing runs off the UI thread so the view stays responsive. The closing mark is
            // cleared later, when a BrowserActiveEvent reports the browser inactive.
            Task.Run(() =>
            {
                _browserViewModel?.CloseCommand.Execute(default);
            });
        }
    }
}
