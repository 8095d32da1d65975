/*
 * Runs a self-hosted Gecko extension install as a three-page wizard dialog, then publishes a
 * RefreshExtensionStatusEvent. The first page's action downloads the extension and launches the
 * browser with it. It fetches a JSON update manifest from the configured URL and picks the highest
 * listed version for the extension id. It saves that version's package to a uniquely named .xpi
 * temp file and passes the file to the browser. The page list is built on first use and reused
 * afterwards.
 */
using Caliburn.Micro;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helper;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Service;
using AntiBrowserSpy.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using ZetaLongPaths;

namespace AntiBrowserSpy.ViewModel.Commands
{
    public class InstallGeckoSelfHostedExtensionCommand : ICommand
    {
        /// <summary>
        /// Shared key prefix for the step instructions and the launch button label; _extBaseResKey
        /// covers the wizard title and the per-browser screenshot keys.
        /// </summary>
        private const string _firefoxExtBaseResKey = "AntiBrowserSpy.Extensions.Install.Gecko.SelfHosted";
        private readonly IAbLog _log;
        private readonly BrowserViewModel _browserViewModel;
        private readonly IEventAggregator _eventAggregator;
        private readonly HttpClient _httpClient;
        private readonly string _extensionId;
        private readonly string _updateUrl;
        private readonly string _extBaseResKey;
        private readonly MessageDialogService _messageDialogService;
        private IEnumerable<ExtensionWizardPage> _pages;

        public InstallGeckoSelfHostedExtensionCommand(
          IAbLog log,
          MessageDialogService messageDialogService,
          BrowserViewModel browserViewModel,
          IEventAggregator eventAggregator,
          HttpClient httpClient,
          string extensionId,
          string updateUrl,
          string baseResKey)
        {
            this._log = log;
            this._browserViewModel = browserViewModel;
            this._eventAggregator = eventAggregator;
            this._httpClient = httpClient;
            this._extensionId = extensionId;
            this._updateUrl = updateUrl;
            this._extBaseResKey = baseResKey;
            this._messageDialogService = messageDialogService;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            // The status refresh is published only after the wizard call returns.
            this._messageDialogService.ShowExtensionWizardMessage($"{this._extBaseResKey}.Install.Title", this.GetPages());
            this._eventAggregator.PublishOnUIThread(new RefreshExtensionStatusEvent());
        }


        private IEnumerable<ExtensionWizardPage> GetPages()
        {
            // Pages are created once per command instance, so the browser type in the screenshot
            // keys is the one read on the first Execute.
            if (this._pages == null)
            {
                this._pages = new List<ExtensionWizardPage>()
                {
                    new ExtensionWizardPage(_firefoxExtBaseResKey + ".Step1Instructions",
                      extraInfoResKey: null,
                      actionNameResKey: _firefoxExtBaseResKey + ".LaunchExtension",
                      actionIsEnabled: null,
                      onAction: this.LaunchExtensionInstallation,
                      enableNext: true,
                      finish: false),
                    new ExtensionWizardPage(_firefoxExtBaseResKey + ".Step2Instructions",
                      extraInfoResKey: $"{this._extBaseResKey}.{(object) this._browserViewModel.BrowserType}.ConfirmInstallScreenshotUri",
                      actionNameResKey: null,
                      actionIsEnabled: null,
                      onAction: null,
                      enableNext: true,
                      finish: false),
                    new ExtensionWizardPage(_firefoxExtBaseResKey + ".Step3Instructions",
                      extraInfoResKey: $"{this._extBaseResKey}.{(object) this._browserViewModel.BrowserType}.ExtensionInstalledScreenshotUri",
                      actionNameResKey: null,
                      actionIsEnabled: null,
                      onAction: null,
                      enableNext: true,
                      finish: false)
                };
            }
      
          return this._pages;
        }

        private async Task<ExtensionWizardActionResult> LaunchExtensionInstallation()
        {
            string tempPath = TempFileHelper.TempPath;
            // A fresh GUID name per attempt keeps earlier downloads from colliding with the
            // CreateNew open below.
            string filePath = ZetaLongPaths.ZlpPathHelper.Combine(tempPath, $"{Guid.NewGuid()}.xpi");
            try
            {
                this._log?.Info("Retrieving extension update info...");
                HttpResponseMessage response = await this._httpClient.GetAsync(this._updateUrl);
                response.EnsureSuccessStatusCode();
                string updateInfo = await response.Content.ReadAsStringAsync();
                this._log?.Info("Parsing update info...");
                // Expects a manifest shaped as addons → extension id → updates array of objects
                // with version and update_link; a missing id leaves addon null and nothing is
                // downloaded.
                JToken addon = JObject.Parse(updateInfo)?.SelectToken($"addons.{_extensionId}");
                // Versions sort by parsed Version, with unparseable strings counted as 0.0 and
                // ties broken by string order; Last takes the highest. For "1.9", "1.10" and
                // "beta" this picks "1.10", where plain string order would pick "1.9". An empty
                // updates array makes Last throw, which the general catch logs.
                var version = addon?.SelectTokens("$.updates[:].version")?.Values<string>()?.OrderBy(v => Version.TryParse(v, out Version parsedVersion) ? parsedVersion : new Version(0, 0)).ThenBy(v => v).Last();
                // Looks up the update entry whose version string equals the chosen one; a null
                // version or missing link leaves url empty, so the download is skipped.
                var url = addon?.SelectToken($"$.updates[?(@.version == '{version}')].update_link")?.Value<string>();
                if (!string.IsNullOrWhiteSpace(url))
                {
                    this._log?.Info($"Downloading extension from: {url}");
                    HttpResponseMessage result = await this._httpClient.GetAsync(url);
                    result.EnsureSuccessStatusCode();
                    // Creates the temp folder if it does not exist yet, since FileStream will not.
                    System.IO.Directory.CreateDirectory(tempPath);
                    using (var fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.CreateNew))
                    {
                        this._log?.Info($"Saving downloaded extension to: {filePath}");
                        await result.Content.CopyToAsync(fileStream);
                    }
                }
            }
            catch (TaskCanceledException ex)
            {
                this._log?.Error("Timeout error trying to download extension.", ex);
            }
            catch (Exception ex)
            {
                this._log?.Error("Failed to download extension.", ex);
            }

            // The saved file's presence is the success test, covering both skipped downloads and
            // caught errors.
            if (System.IO.File.Exists(filePath))
            {
                this._log?.Info("Launching browser with downloaded extension.");
                // The path is wrapped in quotes so a temp path with spaces stays one argument.
                this._browserViewModel.LaunchBrowser($@"""{filePath}""");
                return new ExtensionWizardActionResult(true, null);
            }

            // Failure returns the resource key of the message the wizard should show.
            return new ExtensionWizardActionResult(false, "AntiBrowserSpy.Extensions.Install.Gecko.SelfHosted.DownloadErrorMessage");
        }
    }
}
