/*
 * Builds commands that install a self-hosted Firefox extension. Each command gets the injected
 * logging, dialog, event and HTTP services, the Firefox browser looked up when the command is
 * created, and the caller's extension id, update URL and resource key. Every command it creates
 * shares the same HttpClient and service instances.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Service;
using AntiBrowserSpy.ViewModel.Commands;
using Caliburn.Micro;
using System.Net.Http;

namespace AntiBrowserSpy.ViewModel.Factories
{
    public class InstallFirefoxSelfHostedExtensionCommandFactory
    {
        private readonly IBrowserManagementService _browserManagementService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IAbLog _log;
        private readonly HttpClient _httpClient;
        private readonly MessageDialogService _messageDialogService;

        public InstallFirefoxSelfHostedExtensionCommandFactory(IBrowserManagementService browserManagementService, IEventAggregator eventAggregator, IAbLog log, HttpClient httpClient, MessageDialogService messageDialogService)
        {
            _browserManagementService = browserManagementService;
            _eventAggregator = eventAggregator;
            _log = log;
            _httpClient = httpClient;
            _messageDialogService = messageDialogService;
        }

        /// <summary>
        /// The Firefox view model is looked up on every call rather than cached, so each command
        /// receives the browser object current at that moment.
        /// </summary>
        public InstallFirefoxSelfHostedExtensionCommand Create(string extensionId, string updateUrl, string baseResKey)
        {
            var browser = _browserManagementService.GetBrowserViewModelByBrowserType(BrowserType.Firefox).Browser;
            return new InstallFirefoxSelfHostedExtensionCommand(_log, _messageDialogService, browser, _eventAggregator, _httpClient, extensionId, updateUrl, baseResKey);
        }
    }
}
