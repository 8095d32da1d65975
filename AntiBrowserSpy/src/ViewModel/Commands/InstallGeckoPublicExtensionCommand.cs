/*
 * Shows a four-page wizard that walks the user through installing an extension from the Firefox
 * add-on site, then asks the rest of the app to refresh extension status. Execute starts the
 * wizard without waiting for it. GetPages builds the page list once and caches it. Only the first
 * page carries a button, which opens the store page for the configured extension id through the
 * browser view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;
using AlbeLix.Extensions;
using AlbeLix.Extensions.System.Threading.Tasks;
using AntiBrowserSpy.Services;

namespace AntiBrowserSpy.ViewModel.Commands
{
    public sealed class InstallGeckoPublicExtensionCommand : ICommand
    {
        /// <summary>
        /// The {0} slot is filled with _extensionId in OpenExtensionPage.
        /// </summary>
        private const string _firefoxStoreUriTemplate = "https://addons.mozilla.org/firefox/addon/{0}";
        /// <summary>
        /// Prefix for the instruction and button texts shared by every such extension;
        /// _extBaseResKey is the per-extension prefix used for the title and the screenshot keys.
        /// </summary>
        private const string _geckoExtBaseResKey = "AntiBrowserSpy.Extensions.Install.Gecko.Public";
        private readonly BrowserViewModel _browserViewModel;
        private readonly IMessageHub _messageHub;
        private readonly string _extensionId;
        private readonly string _extBaseResKey;
        private readonly MessageDialogService _messageDialogService;
        private readonly IAbLog _log;

        private IEnumerable<ExtensionWizardPage> _pages;

        public InstallGeckoPublicExtensionCommand(IAbLog log, IMessageHub messageHub, MessageDialogService messageDialogService, BrowserViewModel browserViewModel, string extensionId, string baseResKey)
        {
            _browserViewModel = browserViewModel;
            _messageHub = messageHub;
            _extensionId = extensionId;
            _extBaseResKey = baseResKey;
            _messageDialogService = messageDialogService;
            _log = log;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Always enabled; CanExecuteChanged is wired to CommandManager.RequerySuggested instead of
        /// being raised here.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // The task is not awaited, so Execute returns at once; the task is handed to
            // WithExceptionLogging with the command's log.
            ShowExtensionWizardAsync().WithExceptionLogging(_log);
        }

        private async Task ShowExtensionWizardAsync()
        {
            await _messageDialogService.ShowExtensionWizardMessage($"{_extBaseResKey}.Install.Title", GetPages());
            // Published only after the dialog task completes, so extension status is reloaded once
            // the wizard has closed.
            _messageHub.PublishOnUIThread(new RefreshExtensionStatusEvent());
        }

        private IEnumerable<ExtensionWizardPage> GetPages()
        {
            // Built on the first call and then reused; BrowserType is read only at that point, so
            // a later change to it does not reach the cached screenshot keys.
            if (_pages == null)
            {
                _pages = new List<ExtensionWizardPage>
                {
                    new ExtensionWizardPage($"{_geckoExtBaseResKey}.Step1Instructions", null, $"{_geckoExtBaseResKey}.OpenFirefoxStore", OpenExtensionPage),
                    new ExtensionWizardPage($"{_geckoExtBaseResKey}.Step2Instructions", $"{_extBaseResKey}.{_browserViewModel.BrowserType}.StoreScreenshotUri"),
                    new ExtensionWizardPage($"{_geckoExtBaseResKey}.Step3Instructions", $"{_extBaseResKey}.{_browserViewModel.BrowserType}.ConfirmInstallScreenshotUri"),
                    new ExtensionWizardPage($"{_geckoExtBaseResKey}.Step4Instructions", $"{_extBaseResKey}.{_browserViewModel.BrowserType}.ExtensionInstalledScreenshotUri")
                };
            }

            return _pages;
        }

        private void OpenExtensionPage(object obj)
        {
            _browserViewModel.LaunchBrowser(string.Format(_firefoxStoreUriTemplate, _extensionId));
        }
    }
}
