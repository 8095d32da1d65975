using System;
using System.Collections.Generic;
using TorroVia.Core.Interfaces;
using AbLog.Commons.Interfaces;
using Caliburn.Micro;
using JetBrains.Annotations;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Service;
using ZetaLongPaths;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Commands
{
    /// <summary>
    /// This command shows a wizard that guides the user through installing the AntiBrowserSpy Addon for the respective browser.
    /// </summary>
    public class InstallChromeExtensionCommand : ICommand
    {
        /// <summary>
        /// {0} becomes the extension id, so id "abc" opens ".../webstore/detail/abc".
        /// </summary>
        private const string _chromeStoreUriTemplate = "https://chrome.google.com/webstore/detail/{0}";
        private const string _chromeExtBaseResKey = "AntiBrowserSpy.Extensions.Install.Chrome";

        private readonly IBrowser _browser;
        private readonly IEventAggregator _eventAggregator;
        private readonly string _extensionId;
        private readonly string _extBaseResKey;
        private readonly MessageDialogService _messageDialogService;
        private readonly IAbLog _log;

        /// <summary>
        /// The cached pages to display in the installation wizard when the user presses the install button.
        /// </summary>
        private IEnumerable<ExtensionWizardPage> _pages;

        /// <summary>
        /// baseResKey may be null, in which case every derived key starts with a dot, such as
        /// ".Install.Title".
        /// </summary>
        public InstallChromeExtensionCommand([NotNull] MessageDialogService messageDialogService, [NotNull] IAbLog log, [NotNull] IBrowser browser, [NotNull] IEventAggregator eventAggregator, [NotNull] string extensionId, [CanBeNull] string baseResKey)
        {
            _browser = browser;
            _eventAggregator = eventAggregator;
            _extensionId = extensionId;
            _extBaseResKey = baseResKey;
            _messageDialogService = messageDialogService;
            _log = log;
        }

        /// <summary>
        /// Built on the first call and cached, so the pages and the baseResKey-based screenshot
        /// keys stay fixed for the command's lifetime. Step 1 has no screenshot and a button that
        /// opens the store page.
        /// </summary>
        private IEnumerable<ExtensionWizardPage> GetPages()
        {
            if (_pages == null)
                _pages = new List<ExtensionWizardPage>
                {
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Chrome.Step1Instructions", null, "AntiBrowserSpy.Extensions.Install.Chrome.OpenChromeStore", OpenExtensionPage),
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Chrome.Step2Instructions", $"{_extBaseResKey}.Chrome.StoreScreenshotUri"),
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Chrome.Step3Instructions", $"{_extBaseResKey}.Chrome.ConfirmInstallScreenshotUri"),
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Chrome.Step4Instructions", $"{_extBaseResKey}.Chrome.ExtensionInstalledScreenshotUri")
                };
            return _pages;
        }

        /// <summary>
        /// The parameter is ignored; it only opens this extension's Chrome Web Store page.
        /// </summary>
        private void OpenExtensionPage(object obj)
        {
            _browser.LaunchBrowser(string.Format(_chromeStoreUriTemplate, _extensionId));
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
