/*
 * Creates install commands for a given browser type: the constructor keeps a set of shared
 * services, and each Create call looks up that browser's view model and passes it, the services
 * and the per-call extension details into a new command.
 */
using Caliburn.Micro;
using TorroVia.Core.Enums;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Service;
using AntiBrowserSpy.ViewModel.Commands;
using AntiBrowserSpy.ViewModel.ViewModels;
using System.Net.Http;

namespace AntiBrowserSpy.ViewModel.Factories
{
  public class InstallGeckoSelfHostedExtensionCommandFactory
  {
    private readonly IBrowserManagementService _browserManagementService;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAbLog _log;
    private readonly HttpClient _httpClient;
    private readonly MessageDialogService _messageDialogService;

    public InstallGeckoSelfHostedExtensionCommandFactory(
      IBrowserManagementService browserManagementService,
      IEventAggregator eventAggregator,
      IAbLog log,
      HttpClient httpClient,
      MessageDialogService messageDialogService)
    {
      this._browserManagementService = browserManagementService;
      this._eventAggregator = eventAggregator;
      this._log = log;
      this._httpClient = httpClient;
      this._messageDialogService = messageDialogService;
    }
    
    public InstallGeckoSelfHostedExtensionCommand Create(
      BrowserType browserType,
      string extensionId,
      string updateUrl,
      string baseResKey)
    {
      // Looked up on each call rather than in the constructor, so every command binds to the view
      // model the service returns for that type at creation time.
      BrowserViewModel browserViewModelByBrowserType = this._browserManagementService.GetBrowserViewModelByBrowserType(browserType);
      // Every command from this factory shares the same injected instances, including the
      // HttpClient; only the view model and the last three arguments differ between commands.
      return new InstallGeckoSelfHostedExtensionCommand(this._log, this._messageDialogService, browserViewModelByBrowserType, this._eventAggregator, this._httpClient, extensionId, updateUrl, baseResKey);
    }
  }
}
