/*
 * WPF command that leads the user through installing an extension in a Chromium-based browser.
 * Execute starts the wizard without awaiting it. The dialog service shows the pages chosen by the
 * view model's browser type, and after that dialog call completes, a three-second DispatcherTimer
 * begins publishing RefreshExtensionStatusEvent on the UI thread. The page list is built on first
 * use and cached in _pages. The first page's action opens the store page for the extension id in
 * that browser.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using TorroVia.Core.Enums;
using AlbeLix.Extensions;
using AlbeLix.Extensions.System.Threading.Tasks;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.Commands
{
    public sealed class InstallChromiumExtensionCommand : ICommand
    {
        /// <summary>
        /// The {0} slot is filled with _extensionId in OpenExtensionPage.
        /// </summary>
        private const string _chromeStoreUriTemplate = "https://chrome.google.com/webstore/detail/{0}";

        private readonly BrowserViewModel _browser;
        private readonly IMessageHub _messageHub;
        private readonly string? _extensionId;
        private readonly string _extBaseResKey;
        private readonly MessageDialogService _messageDialogService;
        private readonly IAbLog _log;
        /// <summary>
        /// Created and wired in the constructor, but started only after the wizard dialog call
        /// completes.
        /// </summary>
        private readonly DispatcherTimer _dt;
        /// <summary>
        /// Counts ticks of the current polling run; it is compared against _maxRefreshCount.
        /// </summary>
        private int _refreshCounter;
        /// <summary>
        /// Cache shared by all three page builders: whichever runs first fills it, and every later
        /// call returns that same list.
        /// </summary>
        private IEnumerable<ExtensionWizardPage>? _pages;

        private readonly int _maxRefreshCount = 5;

        public InstallChromiumExtensionCommand(
             IAbLog log,
            IMessageHub messageHub,
            MessageDialogService messageDialogService,
            BrowserViewModel browser,
            string? extensionId,
            string baseResKey)
        {
            _browser = browser;
            _messageHub = messageHub;
            _extensionId = extensionId;
            _extBaseResKey = baseResKey;
            _messageDialogService = messageDialogService;
            _log = log;
            // A DispatcherTimer ticks on the dispatcher of the thread that creates it, so
            // construction on the UI thread keeps Tick on that thread.
            _dt = new DispatcherTimer();
            _dt.Interval = new System.TimeSpan(0, 0, 3);
            _dt.Tick += RefreshExtensionStatus;
        }

        /// <summary>
        /// Forwards to CommandManager.RequerySuggested; CanExecute always returns true, so the
        /// command is never disabled.
        /// </summary>
        public event System.EventHandler? CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object? parameter)
        {
            return true;
        }

        public void Execute(object? parameter)
        {
            // Not awaited, so Execute returns at once; the task is handed to WithExceptionLogging
            // together with _log.
            ShowExtensionWizardAsync().WithExceptionLogging(_log);
        }

        private async Task ShowExtensionWizardAsync()
        {
            // GetPages runs before the dialog opens, so an unsupported browser type throws here
            // and the timer is never started.
            await _messageDialogService.ShowExtensionWizardMessage($"{_extBaseResKey}.Install.Title", GetPages());
            _dt.Start();
        }
        private void RefreshExtensionStatus(object? sender, System.EventArgs e)
        {
            // Starting from 0, ticks one to five each increment and publish. The sixth tick finds
            // 5, stops the timer and resets the counter, then still increments and publishes. A
            // first run therefore sends six events over about 18 seconds, and the counter is 1
            // when the next run starts.
            if (_refreshCounter == _maxRefreshCount)
            {
                _dt.Stop();
                _refreshCounter = 0;
            }
            _refreshCounter++;
            _messageHub.PublishOnUIThread(new RefreshExtensionStatusEvent());
        }

        private IEnumerable<ExtensionWizardPage> GetPages()
        {
            // Chrome, Opera and Edge each get their own page list; any other browser type throws
            // NotSupportedException.
            switch (_browser.BrowserType)
            {
                case BrowserType.Chrome:
                    return GetChromePages();

                case BrowserType.Opera:
                    return GetOperaPages();

                case BrowserType.Edge:
                    return GetEdgePages();

                default:
                    throw new System.NotSupportedException("Unsupported Chromium browser requested");
            }
        }

        private IEnumerable<ExtensionWizardPage> GetChromePages()
        {
            // Step texts use this browser-specific base, while most screenshot keys are built from
            // the _extBaseResKey passed to the constructor.
            var baseResString = "AntiBrowserSpy.Extensions.Install.Chrome";
            if (_pages == null)
            {
                // Four steps: the first has no image and opens the store through
                // OpenExtensionPage, and the rest pair instructions with a screenshot key. The
                // explicit nextOnAction and imageIsWide equal the constructor defaults.
                _pages = new List<ExtensionWizardPage>
                {
                    new ExtensionWizardPage(
                        $"{baseResString}.Step1Instructions",
                        null,
                        $"{baseResString}.OpenChromeStore",
                        OpenExtensionPage,
                        nextOnAction: true,
                        imageIsWide: false),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step2Instructions",
                        $"{_extBaseResKey}.Chrome.StoreScreenshotUri"),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step3Instructions",
                        $"{_extBaseResKey}.Chrome.ConfirmInstallScreenshotUri"),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step4Instructions",
                        $"{_extBaseResKey}.Chrome.ExtensionInstalledScreenshotUri")
                };
            }

            return _pages;
        }


        private IEnumerable<ExtensionWizardPage> GetOperaPages()
        {
            var baseResString = "AntiBrowserSpy.Extensions.Install.Opera";
            if (_pages == null)
            {
                // Same four-step shape as Chrome, relying on the constructor defaults for
                // nextOnAction and imageIsWide.
                _pages = new List<ExtensionWizardPage>
                {
                    new ExtensionWizardPage(
                        $"{baseResString}.Step1Instructions",
                        null,
                        $"{baseResString}.OpenChromeStore",
                        OpenExtensionPage),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step2Instructions",
                        $"{_extBaseResKey}.Opera.StoreScreenshotUri"),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step3Instructions",
                        $"{_extBaseResKey}.Opera.ConfirmInstallScreenshotUri"),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step4Instructions",
                        $"{_extBaseResKey}.Opera.ExtensionInstalledScreenshotUri")
                };
            }

            return _pages;
        }


        private IEnumerable<ExtensionWizardPage> GetEdgePages()
        {
            var baseResString = "AntiBrowserSpy.Extensions.Install.Edge";

            if (_pages == null)
            {
                // Six steps. Steps two and three take screenshot keys from the Edge base string
                // rather than _extBaseResKey, and step two marks its image wide. Steps four to six
                // follow the Chrome pattern.
                _pages = new List<ExtensionWizardPage>
                {
                    new ExtensionWizardPage(
                        $"{baseResString}.Step1Instructions",
                        null,
                        $"{baseResString}.OpenChromeStore",
                        OpenExtensionPage),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step2Instructions",
                        $"{baseResString}.AllowOtherStoresScreenshotUri",
                        imageIsWide: true),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step3Instructions",
                        $"{baseResString}.ConfirmOtherStoresScreenshotUri"),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step4Instructions",
                        $"{_extBaseResKey}.Edge.StoreScreenshotUri"),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step5Instructions",
                        $"{_extBaseResKey}.Edge.ConfirmInstallScreenshotUri"),
                    new ExtensionWizardPage(
                        $"{baseResString}.Step6Instructions",
                        $"{_extBaseResKey}.Edge.ExtensionInstalledScreenshotUri")
                };
            }

            return _pages;
        }

        /// <summary>
        /// Ignores its argument, which exists only to fit the Action&lt;object&gt; shape of
        /// SimpleAction, and opens the store page through the view model's own LaunchBrowser.
        /// </summary>
        private void OpenExtensionPage(object obj) => _browser.LaunchBrowser(string.Format(_chromeStoreUriTemplate, _extensionId));
    }
}
