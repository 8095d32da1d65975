/*
 * Drives a widget that shows whether the stealth browser extension is installed for the current
 * browser and offers one install action. Start and Update do the same work. Each stores the
 * browser view model, where null means no specific browser, then refreshes IsProvidedByGuard and
 * Installed from the extension gallery's view models. The install command first checks the app
 * variant's capability. It then either toggles the guard feature, runs the gallery's install
 * command for that browser, or, when no browser is set, publishes an event that opens the
 * extension gallery view.
 */
using System.Linq;
using System.Windows.Input;
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public class StealthBrowserWidgetViewModel : AntiBrowserSpyBaseViewModel
    {
        public delegate StealthBrowserWidgetViewModel Factory();
        
        private const ExtensionType _extensionType = ExtensionType.StealthBrowser;
        private readonly IAppVariantInfoProvider _appVariantInfoProvider;
        private readonly ExtensionGalleryViewModel _extensionGalleryViewModel;
        private readonly GuardViewModel _guardViewModel;
        private BrowserViewModel _currentBrowserViewModel;
        private bool _installed;
        private bool _isProvidedByGuard;

        public bool Installed
        {
            get => _installed;
            set => SetProperty(ref _installed, value);
        }

        public bool IsProvidedByGuard
        {
            get => _isProvidedByGuard;
            set => SetProperty(ref _isProvidedByGuard, value);
        }

        public ICommand InstallExtensionCommand { get; }
        /// <summary>
        /// The badge appears only when the variant lacks the stealth capability and has pro badges
        /// turned on.
        /// </summary>
        public bool IsProBadgeVisible => !_appVariantInfoProvider.Capabilities.CanUseStealthBrowser && _appVariantInfoProvider.AreProBadgesVisible;
        
        public StealthBrowserWidgetViewModel(IAbLog log, IMessageHub messageHub, 
            IAppVariantInfoProvider appVariantInfoProvider, ExtensionGalleryViewModel extensionGalleryViewModel,
            GuardViewModel guardViewModel) : base(log, messageHub)
        {
            _appVariantInfoProvider = appVariantInfoProvider;
            _extensionGalleryViewModel = extensionGalleryViewModel;
            _guardViewModel = guardViewModel;
            InstallExtensionCommand = new RelayCommand(InstallExtension);
        }

        public void Start(BrowserViewModel browserViewModel)
        {
            _currentBrowserViewModel = browserViewModel;
            CheckIfExtensionIsProvidedByGuard();
            CheckIfExtensionIsInstalled();
        }

        public void Update(BrowserViewModel browserViewModel)
        {
            _currentBrowserViewModel = browserViewModel;
            CheckIfExtensionIsProvidedByGuard();
            CheckIfExtensionIsInstalled();
        }

        private void InstallExtension(object obj)
        {
            // Without the capability, only the buy screen event is published, whatever browser is
            // selected.
            if (!_appVariantInfoProvider.Capabilities.CanUseStealthBrowser)
            {
                MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
                return;
            }

            if (_currentBrowserViewModel != null)
            {
                // When the guard supplies the extension, the action toggles the guard's stealth
                // command instead of installing. This relies on Start or Update having refreshed
                // IsProvidedByGuard for the current browser.
                if (IsProvidedByGuard)
                {
                    _guardViewModel.ToggleStealthBrowserCommand.Execute(null);
                    return;
                }
                
                var installCommand = _extensionGalleryViewModel.GetInstallCommand(_extensionType, _currentBrowserViewModel.BrowserType);
                // The gallery may return no command for this browser type, in which case nothing
                // happens.
                installCommand?.Execute(null);
            }
            else
            {
                MessageHub.PublishOnUIThread(new ShowViewEvent("ExtensionGalleryView"));
            }
        }

        private void CheckIfExtensionIsProvidedByGuard()
        {
            if (_currentBrowserViewModel != null)
            {
                // Finds the stealth extension entry, then its entry for the current browser type.
                // If either is missing, or no browser is set, control falls through to false.
                var extension = _extensionGalleryViewModel.ExtensionViewModels.FirstOrDefault(x => x.ExtensionType == _extensionType);
                var target = extension?.Extensions.FirstOrDefault(x => x.BrowserType == _currentBrowserViewModel.BrowserType);
                
                if (target != null)
                {
                    IsProvidedByGuard = target.IsProvidedByGuard;
                    return;
                }
            }

            IsProvidedByGuard = false;
        }
        
        private void CheckIfExtensionIsInstalled()
        {
            var extension = _extensionGalleryViewModel.ExtensionViewModels.FirstOrDefault(x => x.ExtensionType == _extensionType);

            // When the gallery has no stealth extension entry, Installed keeps its previous value.
            if (extension != null)
            {
                if (_currentBrowserViewModel != null)
                {
                    Installed = extension.Extensions.Any(x => x.BrowserType == _currentBrowserViewModel.BrowserType && x.IsInstalled());
                }
                else
                {
                    // With no browser selected, Installed is true if the extension is installed in
                    // any browser.
                    Installed = extension.Extensions.Any(x => x.IsInstalled());
                }
            }
        }
    }
}
