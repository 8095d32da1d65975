using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AbLanguage.Interface;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public class ExtensionViewModel : AntiBrowserSpyBaseViewModel
    {
        private readonly ILanguage _language;
        private readonly ExtensionTargetBrowserViewModel.Factory _createExtensionTargetBrowserVm;

        private readonly string _resourceBaseKey;

        public ExtensionViewModel(ILanguage language, IMessageHub messageHub, ExtensionTargetBrowserViewModel.Factory extensionTargetBrowserVmFactory, ExtensionType extensionType, string resourceBaseKey, Dictionary<IExtension, ICommand> extensions)
            : base(messageHub)
        {
            _language = language;
            _createExtensionTargetBrowserVm = extensionTargetBrowserVmFactory;

            ExtensionType = extensionType;
            _resourceBaseKey = resourceBaseKey;

            InitExtensions(extensions);
        }

        public delegate ExtensionViewModel Factory(ExtensionType extensionType, string resourceBaseKey, Dictionary<IExtension, ICommand> extensions);

        /// <summary>
        /// Gets the title of the extension.
        /// </summary>
        /// <value>
        /// Translated name of the extension.
        /// </value>
        public string Title => _language.GetTranslation($"{_resourceBaseKey}.Title");

        /// <summary>
        /// Gets the sub title of the extension.
        /// </summary>
        /// <value>
        /// Translated subtitle of the extension (can contain any extension specific marketing content).
        /// </value>
        public string SubTitle => _language.GetTranslation($"{_resourceBaseKey}.SubTitle");

        /// <summary>
        /// Gets the description of the extension.
        /// </summary>
        /// <value>
        /// Translated description of the extension.
        /// </value>
        public string Description => _language.GetTranslation($"{_resourceBaseKey}.Description");

        /// <summary>
        /// Gets the link to website/infos of the extension.
        /// </summary>
        /// <value>
        /// The website with more info.
        /// </value>
        public string MoreInfo => _language.GetTranslation($"{_resourceBaseKey}.MoreInfo");


        /// <summary>
        /// Gets the extensions.
        /// </summary>
        /// <value>
        /// The browser list with the extension available and its install command.
        /// </value>
        public ObservableCollection<ExtensionTargetBrowserViewModel> Extensions { get; private set; }

        /// <summary>
        /// Gets the type of the extension.
        /// </summary>
        /// <value>
        /// ENUM with the extension type.
        /// </value>
        public ExtensionType ExtensionType { get; }

        private void InitExtensions(Dictionary<IExtension, ICommand> extensions)
        {
            Extensions = new ObservableCollection<ExtensionTargetBrowserViewModel>();

            foreach (var kvp in extensions)
            {
                Extensions.Add(_createExtensionTargetBrowserVm(ProvideGuardViewModel(kvp.Key), kvp.Key, kvp.Value));
            }
        }

        private static bool ProvideGuardViewModel(IExtension extension)
        {
            // The StealthBrowserExtension is handled by the guard
            if (extension.GetExtensionType() == ExtensionType.StealthBrowser)
            {
                switch (extension.GetBrowserType())
                {
                    case BrowserType.Edge:
                    case BrowserType.Chrome:
                    case BrowserType.GoogleChromeCanary:
                    case BrowserType.Chromium:
                    case BrowserType.ChromiumPortable:
                        {
                            return true;
                        }
                }
            }

            return false;
        }
    }
}
