using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TorroVia.Core.Interfaces;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helper;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Service;
using Caliburn.Micro;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using ZetaLongPaths;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Commands
{
    /// <summary>
    /// This command shows a wizard that guides the user through installing the AntiBrowserSpy Addon for the respective browser.
    /// </summary>
    public class InstallFirefoxSelfHostedExtensionCommand : ICommand
    {
        #region Constants

        private const string _firefoxExtBaseResKey = "AntiBrowserSpy.Extensions.Install.Firefox.SelfHosted";

        #endregion

        #region Fields

        private readonly IAbLog _log;
        private readonly IBrowser _browser;
        private readonly IEventAggregator _eventAggregator;
        private readonly HttpClient _httpClient;
        private readonly string _extensionId;
        private readonly string _updateUrl;
        private readonly string _extBaseResKey;
        private readonly MessageDialogService _messageDialogService;

        /// <summary>
        /// The cached pages to display in the installation wizard when the user presses the install button.
        /// </summary>
        private IEnumerable<ExtensionWizardPage> _pages;

        #endregion

        #region Constructors

        /// <summary>
        /// The HttpClient is supplied from outside and is never disposed here. updateUrl must point
        /// at a JSON update manifest that lists versions under addons.&lt;extensionId&gt;.
        /// </summary>
        public InstallFirefoxSelfHostedExtensionCommand([NotNull] IAbLog log, [NotNull] MessageDialogService messageDialogService, [NotNull] IBrowser browser, [NotNull] IEventAggregator eventAggregator, [NotNull] HttpClient httpClient, [NotNull] string extensionId, [CanBeNull] string updateUrl, [CanBeNull] string baseResKey)
        {
            _log = log;
            _browser = browser;
            _eventAggregator = eventAggregator;
            _httpClient = httpClient;
            _extensionId = extensionId;
            _updateUrl = updateUrl;
            _extBaseResKey = baseResKey;
            _messageDialogService = messageDialogService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// There is no store page, so step 1 runs the async LaunchExtensionInstallation action
        /// instead of opening a URL; the wizard has three pages, cached on the first call.
        /// </summary>
        private IEnumerable<ExtensionWizardPage> GetPages()
        {
            if (_pages == null)
                _pages = new List<ExtensionWizardPage>
                {
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Firefox.SelfHosted.Step1Instructions", null, "AntiBrowserSpy.Extensions.Install.Firefox.SelfHosted.LaunchExtension", null, LaunchExtensionInstallation),
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Firefox.SelfHosted.Step2Instructions", $"{_extBaseResKey}.Firefox.ConfirmInstallScreenshotUri"),
                    new ExtensionWizardPage("AntiBrowserSpy.Extensions.Install.Firefox.SelfHosted.Step3Instructions", $"{_extBaseResKey}.Firefox.ExtensionInstalledScreenshotUri")
                };
            return _pages;
        }

        /// <summary>
        /// Fetches the update manifest, picks the highest listed version, downloads its update_link
        /// to a temp .xpi and opens it in the browser. Every exception is logged and swallowed;
        /// success is decided only by whether the file exists afterwards.
        /// </summary>
        private async Task<ExtensionWizardActionResult> LaunchExtensionInstallation()
        {
            string tempFolderPath = TempFileHelper.TempPath;

            // We need to ensure, that the file name ends with .xpi!
            string extensionDownloadPath = ZlpPathHelper.Combine(tempFolderPath, $"{Guid.NewGuid()}.xpi");
            try
            {
                _log?.Info("Retrieving extension update info...");
                HttpResponseMessage updateMessage = await _httpClient.GetAsync(_updateUrl);
                updateMessage.EnsureSuccessStatusCode();

                // The response body is parsed as JSON below, twice, once per query.
                string xmlResponse = await updateMessage.Content.ReadAsStringAsync();
                _log?.Info("Parsing update info...");
                // Each null-conditional step yields null when the addon id or its updates are
                // missing. Versions compare numerically, so "1.10" beats "1.9". Unparseable
                // strings rank as 0.0 and ties fall back to string order. Last throws on an empty
                // list, and the catch below reports that as a download failure.
                IEnumerable<string> jsonVersions = ((JObject)JObject.Parse(xmlResponse)?
                        .SelectToken($"addons.{_extensionId}"))?
                    .SelectTokens("$.updates[:].version")?
                    .Values<string>();

                // Sort version numbers and select the highest one.
                string xidSelectedVersion = jsonVersions?
                    .OrderBy(v => Version.TryParse(v, out Version parsedVersion) ? parsedVersion : new Version(0, 0))
                    .ThenBy(v => v)
                    .Last();

                // Looks up the update_link of the entry whose version equals the chosen string. If
                // two entries share that version, Json.NET's SelectToken throws and the catch
                // reports failure.
                string selectedUpdateUrl = ((JObject)JObject.Parse(xmlResponse)?
                        .SelectToken($"addons.{_extensionId}"))?
                    .SelectToken($"$.updates[?(@.version == '{xidSelectedVersion}')].update_link")?
                    .Value<string>();

                // A blank link skips the download, so no file exists and the error result is
                // returned.
                if (!string.IsNullOrWhiteSpace(selectedUpdateUrl))
                {
                    _log?.Info($"Downloading extension from: {selectedUpdateUrl}");
                    HttpResponseMessage downloadMessage = await _httpClient.GetAsync(selectedUpdateUrl);
                    downloadMessage.EnsureSuccessStatusCode();

                    // The folder must exist before FileStream opens the path; CreateDirectory does
                    // nothing if it is already there.
                    Directory.CreateDirectory(tempFolderPath);
                    // CreateNew throws if the file exists; the fresh GUID in the name keeps
                    // repeated runs from colliding.
                    using (FileStream fileStream = new FileStream(extensionDownloadPath, FileMode.CreateNew))
                    {
                        _log?.Info($"Saving downloaded extension to: {extensionDownloadPath}");
                        await downloadMessage.Content.CopyToAsync(fileStream);
                    }
                }
            }
            catch (TaskCanceledException e)
            {
                _log?.Error("Timeout error trying to download extension.", e);
            }
            catch (Exception e)
            {
                _log?.Error("Failed to download extension.", e);
            }

            if (File.Exists(extensionDownloadPath))
            {
                _log?.Info("Launching browser with downloaded extension.");
                // The path is quoted so spaces in the temp folder stay one argument.
                _browser.LaunchBrowser($"\"{extensionDownloadPath}\"");
                return new ExtensionWizardActionResult(true);
            }
            // A failed result carries the resource key of the message the wizard should show.
            return new ExtensionWizardActionResult(false, "AntiBrowserSpy.Extensions.Install.Firefox.SelfHosted.DownloadErrorMessage");
        }

        #endregion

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
            _messageDialogService.ShowExtensionWizardMessage(_extBaseResKey + ".Install.Title", GetPages());
            _eventAggregator.PublishOnUIThread(new RefreshExtensionStatusEvent());
        }

        #endregion
    }
}
