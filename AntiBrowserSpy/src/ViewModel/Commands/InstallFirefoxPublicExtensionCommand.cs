using System;
using System.Collections.Generic;
using TorroVia.Core.Interfaces;
using Caliburn.Micro;
using JetBrains.Annotations;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Service;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Commands
{
    /// <summary>
    /// This command shows a wizard that guides the user through installing the AntiBrowserSpy Addon for the respective browser.
    /// </summary>
    public class InstallFirefoxPublicExtensionCommand : ICommand
    {
        /// <summary>
        /// {0} becomes the extension id, so id "abc" opens ".../firefox/addon/abc".
        /// </summary>
        private const string _firefoxStoreUriTemplate = "https://addons.mozilla.org/firefox/addon/{0}";
        private const string _firefoxExtBaseResKey = "AntiBrowserSpy.Extensions.Install.Firefox.Public";

        private readonly IBrowser _browser;
        private readonly IEventAggregator _eventAggregator;
        private readonly string _extensionId;
        private readonly string _extBaseResKey;
        private readonly MessageDialogService _messageDialogService;

        /// <summary>
        /// The cached pages to display in the installation wizard when the user presses the install button.
        /// </summary>
        private IEnumerable<ExtensionWizardPage> _pages;

        /// <summary>
        /// baseResKey may be null, in which case every derived key starts with a dot, such as
        /// ".Install.Title".
        /// </summary>
        public InstallFirefoxPublicExtensionCommand([NotNull] MessageDialogService messageDialogService, [NotNull] IBrowser browser, [NotNull] IEventAggregator eventAggregator, [NotNull] string extensionId, [CanBeNull] string baseResKey)
        {
            _browser = browser;
            _eventAggregator = eventAggregator;
            _extensionId = extensionId;
            _extBaseResKey = baseResKey;
            _messageDialogService = messageDialogService;
        }

        /// <summary>
        /// Built on the first call and cached. Step 1 has no screenshot and a button that opens the
        /// add-on store page; later pages show screenshots keyed under baseResKey.
        /// </summary>
        private IEnumerable<ExtensionWizardPage> GetPages()
        {
            if (_pages == null)
                _pages = new List<ExtensionWizardPage>
                {
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Firefox.Public.Step1Instructions", null, "AntiBrowserSpy.Extensions.Install.Firefox.Public.OpenFirefoxStore", OpenExtensionPage),
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Firefox.Public.Step2Instructions", $"{_extBaseResKey}.Firefox.StoreScreenshotUri"),
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Firefox.Public.Step3Instructions", $"{_extBaseResKey}.Firefox.ConfirmInstallScreenshotUri"),
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Firefox.Public.Step4Instructions", $"{_extBaseResKey}.Firefox.ExtensionInstalledScreenshotUri")
                };
            return _pages;
        }

        /// <summary>
        /// The parameter is ignored; it only opens this extension's Firefox add-on page.
        /// </summary>
        private void OpenExtensionPage(object obj)
        {
            _browser.LaunchBrowser(string.Format(_firefoxStoreUriTemplate, _extensionId));
        }

        #region ICommand Members

        ///<summary>
        /// Defines the method that determines whether the command can execute in its current state.
        ///</summary>
        ///
        ///<returns>
        /// false if this command cannot be executed; otherwise, true.
        ///</returns>
        ///
        ///<param name="parameter">Data used by the command. If the command does not require data to be passed, 
        /// this object can be set to null.
        ///</param>
        public bool CanExecute(object parameter) => true;

        ///<summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        ///</summary>
        public event EventHandler CanExecuteChanged
        {
            // Delegates to CommandManager.RequerySuggested so WPF re-queries CanExecute on its own
            // schedule, although CanExecute always returns true here.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        ///<summary>
        /// Defines the method to be called when the command is invoked.
        ///</summary>
        ///<param name="parameter">Data used by the command. If the command does not require data to be passed, 
        /// this object can be set to null.
        ///</param>
        public void Execute(object parameter)
        {
            // The status refresh is published only after ShowExtensionWizardMessage returns, and
            // it is marshalled to the UI thread.
            _messageDialogService.ShowExtensionWizardMessage(_extBaseResKey + ".Install.Title", GetPages());
            _eventAggregator.PublishOnUIThread(new RefreshExtensionStatusEvent());
        }

        #endregion
    }
}
