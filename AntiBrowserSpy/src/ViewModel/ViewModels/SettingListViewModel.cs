/*
 * Backs the setting list panel for one browser. It blurs that panel while a BrowserActiveEvent for
 * the same browser type reports it active, and clears the effect when the browser is reported
 * inactive. Dispose removes the hub subscription.
 */
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;
using System;
using System.Windows.Media.Effects;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class SettingListViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        #region Fields

        private readonly Guid _browserActiveSubscription;

        private BrowserViewModel _browserViewModel;
        private Effect _panelEffect;

        #endregion Fields

        #region Properties

        public BrowserViewModel BrowserViewModel
        {
            get => _browserViewModel;
            set => SetProperty(ref _browserViewModel, value);
        }

        public Effect PanelEffect
        {
            get => _panelEffect;
            set => SetProperty(ref _panelEffect, value);
        }
        public ActiveOverlayViewModel ActiveOverlayViewModel { get; }

        /// <summary>
        /// Copied once from the variant provider at construction, so later changes to the provider
        /// are not reflected.
        /// </summary>
        public bool IsUnpaid { get; }
        #endregion Properties

        public delegate SettingListViewModel Factory(BrowserViewModel browserViewModel);

        public SettingListViewModel(IMessageHub messageHub,
            IAppVariantInfoProvider appVariantInfoProvider,
            ActiveOverlayViewModel activeOverlayViewModel, BrowserViewModel browserViewModel) : base(messageHub)
        {
            IsUnpaid = appVariantInfoProvider.IsUnpaid;
            BrowserViewModel = browserViewModel;
            ActiveOverlayViewModel = activeOverlayViewModel;
            _browserActiveSubscription = messageHub.Subscribe<BrowserActiveEvent>(OnBrowserActive);
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_browserActiveSubscription);
        }

        private void OnBrowserActive(BrowserActiveEvent message)
        {
            // Events for other browser types are ignored. A box blur is applied while active, and
            // null removes the effect, so IsActive false clears any blur set earlier.
            if (message.BrowserType == BrowserViewModel.BrowserType)
            {
                PanelEffect = message.IsActive ? new BlurEffect { KernelType = KernelType.Box } : null;
            }
        }
    }
}
