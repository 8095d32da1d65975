using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Extensions;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.Commands;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    /// <summary>
    /// Builds one ExtensionViewModel per ExtensionType from the profiles of the installed browsers,
    /// and maps each extension to its install command.
    /// </summary>
    public sealed class ExtensionGalleryViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        /// <summary>
        /// Only a Firefox ID is supplied; Chromium-family extensions get a null ID because the
        /// guard stands in for them.
        /// </summary>
        private const string _sbFirefoxExtensionID = "stealthbrowser-firefox@obrotia.de";

        private readonly Guid _showViewSubscription;
        private readonly Guid _isInstalledChangedSubscription;

        private readonly IBrowserManagementService _browserManagementService;
        private readonly MessageDialogService _messageDialogService;
        private readonly GuardViewModel _guardViewModel;

        private readonly ExtensionViewModel.Factory _createExtensionVm;

        private Dictionary<IExtension, ICommand> _extensions;

        public ExtensionGalleryViewModel(IAbLog log, IMessageHub messageHub, MessageDialogService messageDialogService, IBrowserManagementService browserManagementService,
            GuardViewModel guardViewModel, ExtensionViewModel.Factory extensionVmFactory)
            : base(log, messageHub)
        {
            _browserManagementService = browserManagementService;
            _messageDialogService = messageDialogService;
            _guardViewModel = guardViewModel;

            _createExtensionVm = extensionVmFactory;

            InitExtensions();

            _showViewSubscription = MessageHub.Subscribe<ShowViewEvent>(OnShowView);

            _isInstalledChangedSubscription = MessageHub.Subscribe<IsInstalledChangedEvent>(_ =>
            {
                InitExtensions();
            });
        }

        /// <summary>
        /// Number of columns of the gallery's UniformGrid.
        /// </summary>
        public int UniformGridColumns => 1;

        /// <summary>
        /// Collection which stores the connection between gallery entries and their associated install command.
        /// </summary>
        public ObservableCollection<ExtensionViewModel> ExtensionViewModels { get; } = new ObservableCollection<ExtensionViewModel>();

        public bool IsExtensionActiveForBrowserType(ExtensionType extensionType, BrowserType browserType)
        {
            // AntiURLSpy/StealthBrowser on Chromium based browsers is handled by the guard
            if (extensionType == ExtensionType.StealthBrowser)
            {
                switch (browserType)
                {
                    case BrowserType.Edge:
                    case BrowserType.Chrome:
                    case BrowserType.GoogleChromeCanary:
                    case BrowserType.Chromium:
                    case BrowserType.ChromiumPortable:
                        {
                            return _guardViewModel.IsStealthBrowserEnabled;
                        }
                }
            }

            // Where never returns null, so the null check below always passes; an empty match
            // yields false.
            var matchingExtensions = _extensions.Where(x => x.Key.GetExtensionType().Equals(extensionType) && x.Key.GetBrowserType().Equals(browserType));

            return matchingExtensions != null && matchingExtensions.Any(x => x.Key.IsInstalled());
        }

        /// <summary>
        /// Retrieves the ICommand instance by browser type and extension type.
        /// </summary>
        /// <param name="extensionType">Type of the extension.</param>
        /// <param name="browserType">Type of the browser.</param>
        /// <returns></returns>
        public ICommand GetInstallCommand(ExtensionType extensionType, BrowserType browserType)
        {
            // Returns null when no extension was built for this pair, for example when the browser
            // has no profile with an extension info provider.
            var extension = _extensions.Keys.FirstOrDefault(x => x.GetExtensionType() == extensionType && x.GetBrowserType() == browserType);

            if (extension == null)
            {
                return null;
            }

            return _extensions[extension];
        }

        /// <summary>
        /// Initializes the extensions.
        /// </summary>
        private void InitExtensions()
        {
            // Rebuilds everything, so rows created earlier are dropped from the collection but not
            // disposed and keep their hub subscriptions.
            ExtensionViewModels.Clear();

            var providers = new List<IExtensionInfoProvider>();

            _browserManagementService.GetAllInstalledBrowsersOrdered().ForEach(
                b =>
                    {
                        b.GetProfiles().Where(c => c.ExtensionInfoProvider != null).ToList().ForEach(
                            d =>
                            {
                                // The Where above already requires a non-null
                                // ExtensionInfoProvider, yet the profile object itself is cast and
                                // added; a profile that is not an IExtensionInfoProvider is added
                                // as null.
                                providers.Add(d as IExtensionInfoProvider);
                            });
                    });

            var extList = new List<IExtension>();
            // Only StealthBrowser extensions are created.
            CreateExtensionBases(ref extList, ExtensionType.StealthBrowser, null, _sbFirefoxExtensionID, providers);

            // The dictionary is replaced rather than cleared, so readers between rebuilds see
            // either the old map or the new one.
            _extensions = new Dictionary<IExtension, ICommand>();
            foreach (var extension in extList)
            {
                _extensions.Add(extension, CreateCommand(extension));
            }

            // Create a ExtensionViewModel instance for each supported ExtensionType
            foreach (ExtensionType ex in Enum.GetValues(typeof(ExtensionType)))
            {
                var resourceBaseKey = $"AntiBrowserSpy.Extensions.{ex}";
                ExtensionViewModels.Add(_createExtensionVm(ex, resourceBaseKey, GetExtensions(ex, _browserManagementService.GetAllInstalledBrowsers())));
            }
        }

        /// <summary>
        /// Create list of extensions based on given parameters.
        /// </summary>
        /// <param name="extList">List of Extensions to extend.</param>
        /// <param name="extensionType">Type of the extension.</param>
        /// <param name="chromeExtensionID">ID of the chrome extension.</param>
        /// <param name="firefoxExtensionID">ID of the firefox extension.</param>
        /// <param name="providers">List of BrowserProfiles</param>
        private static void CreateExtensionBases(ref List<IExtension> extList, ExtensionType extensionType, string chromeExtensionID, string firefoxExtensionID, List<IExtensionInfoProvider> providers)
        {
            // One ExtensionBase per distinct browser type, holding all profiles of that type; two
            // Chrome profiles give one entry with two providers.
            foreach (var browserType in providers.Select(x => x.GetBrowserType()).Distinct())
            {
                switch (browserType)
                {
                    case BrowserType.Edge:
                    case BrowserType.Chrome:
                    case BrowserType.GoogleChromeCanary:
                    case BrowserType.Chromium:
                    case BrowserType.ChromiumPortable:
#pragma warning disable 618
                        extList.Add(new ExtensionBase(extensionType, chromeExtensionID, providers.FindAll(b => b.GetBrowserType().Equals(browserType))));
#pragma warning restore 618
                        break;
                    case BrowserType.Firefox:
                    case BrowserType.FirefoxPortable:
#pragma warning disable 618
                        extList.Add(new ExtensionBase(extensionType, firefoxExtensionID, providers.FindAll(b => b.GetBrowserType().Equals(browserType))));
#pragma warning restore 618
                        break;
                    // A browser type outside the Chromium and Firefox families has no extension.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Get the list of extensions for a specific ExtensionType and the associated install command.
        /// </summary>
        /// <param name="extensionType">The extension type for which the information should be provided.</param>
        /// <param name="installedBrowsers">List of browsers that are detected by ABS install.</param>
        /// <returns>
        /// Collection with the extension information.
        /// </returns>
        private Dictionary<IExtension, ICommand> GetExtensions(ExtensionType extensionType, List<BrowserViewModel> installedBrowsers)
        {
            // Also drops extensions whose browser is missing from GetAllInstalledBrowsers even
            // though a profile reported it.
            var relevantExtensions = _extensions.Where(e => e.Key.GetExtensionType().Equals(extensionType)
                                                                        && installedBrowsers.Any(b => b.BrowserType.Equals(e.Key.GetBrowserType())));

            var dict = new Dictionary<IExtension, ICommand>();

            foreach (var ext in relevantExtensions)
            {
                dict.Add(ext.Key, ext.Value);
            }

            return dict;
        }

        /// <summary>
        /// Creates the command to install or handle the specified extension.
        /// </summary>
        /// <param name="extension">The extension for which the command should be created.</param>
        /// <returns>
        /// ICommand for install/uninstall the extension.
        /// </returns>
        private ICommand CreateCommand(IExtension extension)
        {
            // Find returns null when no installed browser matches; the null is passed on to the
            // command.
            var browserViewModel = _browserManagementService.GetAllInstalledBrowsers().Find(b => b.BrowserType.Equals(extension.GetBrowserType()));

            switch (extension.GetBrowserType())
            {
                case BrowserType.Edge:
                case BrowserType.Chrome:
                case BrowserType.GoogleChromeCanary:
                case BrowserType.Chromium:
                case BrowserType.ChromiumPortable:
                    return new InstallChromiumExtensionCommand(Log, MessageHub, _messageDialogService, browserViewModel, extension.GetId(),
                        $"AntiBrowserSpy.Extensions.{extension.GetExtensionType()}");
                case BrowserType.Firefox:
                case BrowserType.FirefoxPortable:
                    return new InstallGeckoPublicExtensionCommand(Log, MessageHub, _messageDialogService, browserViewModel, extension.GetId(),
                        $"AntiBrowserSpy.Extensions.{extension.GetExtensionType()}");
                default:
                    throw new ArgumentException("Provided extension not supported", nameof(extension));
            }
        }

        private void OnShowView(ShowViewEvent message)
        {
            // Refreshing on each show lets rows pick up installs made outside the app while the
            // view was hidden.
            if (message.ViewName == "ExtensionGalleryView")
            {
                MessageHub.PublishOnUIThread(new RefreshExtensionStatusEvent());
            }
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_showViewSubscription);
            MessageHub.Unsubscribe(_isInstalledChangedSubscription);
        }
    }
}
