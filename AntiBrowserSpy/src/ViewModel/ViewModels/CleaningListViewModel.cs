/*
 * Holds the cleaning panel for one browser, wrapping that browser's view model together with the
 * shared overlay view model and a flag for the unpaid app variant. It listens for
 * BrowserActiveEvent and blurs the panel while the matching browser is active, removing the blur
 * when it is not. A command switches to the cookie domain list by publishing a ShowViewEvent.
 * Dispose removes the only hub subscription.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Effects;
using AlbeLix.Commands;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class CleaningListViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        #region Fields
        
        private readonly Guid _browserActiveSubscription;
        private BrowserViewModel _browserViewModel;
        private Effect _panelEffect;

        #endregion
        
        #region Properties

        public BrowserViewModel BrowserViewModel
        {
            get => _browserViewModel;
            set => SetProperty(ref _browserViewModel, value, nameof(BrowserViewModel));
        }

        public Effect PanelEffect
        {
            get => _panelEffect;
            set => SetProperty(ref _panelEffect, value, nameof(PanelEffect));
        }

        public ActiveOverlayViewModel ActiveOverlayViewModel { get; }
        /// <summary>
        /// Read once in the constructor and not updated afterwards.
        /// </summary>
        public bool IsUnpaid { get; }

        #endregion

        #region Commands
        
        public ICommand GoToCookieDomainsCommand { get; }

        #endregion

        #region Delegates

        public delegate CleaningListViewModel Factory(BrowserViewModel browserViewModel);

        #endregion
        
        #region Constructor & Destructor

        public CleaningListViewModel(IMessageHub messageHub, IAppVariantInfoProvider appVariantInfoProvider, ActiveOverlayViewModel activeOverlayViewModel, BrowserViewModel browserViewModel) : base(messageHub)
        {
            IsUnpaid = appVariantInfoProvider.IsUnpaid;
            ActiveOverlayViewModel = activeOverlayViewModel;
            BrowserViewModel = browserViewModel;

            _browserActiveSubscription = MessageHub.Subscribe<BrowserActiveEvent>(OnBrowserActive);

            GoToCookieDomainsCommand = new RelayCommand(GoToCookieDomains);
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_browserActiveSubscription);
        }

        #endregion

        #region Methods

        private void OnBrowserActive(BrowserActiveEvent message)
        {
            // Every instance receives every browser's events, so only the browser this panel
            // represents is handled.
            if (message.BrowserType != BrowserViewModel.BrowserType)
                return;

            // A box blur while the browser is active. Assigning null removes the effect, and
            // SetProperty notifies the view in both cases.
            PanelEffect = message.IsActive 
                ? new BlurEffect
                {
                    KernelType = KernelType.Box
                } 
                : null;
        }

        private void GoToCookieDomains(object obj)
        {
            // The target view is identified only by this name string, published on the UI thread.
            MessageHub.PublishOnUIThread(new ShowViewEvent("CookieDomainListView"));
        }

        #endregion
    }
}
