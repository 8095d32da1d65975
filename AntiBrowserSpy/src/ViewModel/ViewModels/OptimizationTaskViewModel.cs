/*
 * Models one optimization step (settings, cleanings, backup or stealth extension) over a fixed
 * list of browser view models. It tracks which of those browsers still need work and whether the
 * step is open, running or finished. The constructor builds a translation key prefix from the step
 * type and then runs CheckStatus, which filters the browsers into OptimizableBrowserViewModels and
 * sets Status. StartOptimization works only on that filtered list, so it uses the state captured
 * when CheckStatus last ran. Navigation to the extension view goes through the owning
 * optimize-browser view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TorroVia.Core.Service;
using AbLanguage.Interface;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.ViewModel.Messages;
using AlbeLix.Commands;
using AlbeLix.Helpers;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class OptimizationTaskViewModel : AntiBrowserSpyBaseViewModel
    {
        private readonly ILanguage _language;
        private readonly OptimizeBrowserViewModel _optimizeBrowserViewModel;
        private readonly List<BrowserViewModel> _browserViewModels;
        private readonly OptimizationType _optimizationType;
        private readonly BackupService _backupService;
        private readonly ExtensionGalleryViewModel _extensionGalleryViewModel;
        /// <summary>
        /// Holds "AntiBrowserSpy.Optimization." plus the enum name, for example
        /// "AntiBrowserSpy.Optimization.Backup", so Title looks up the key ending in
        /// ".Backup.Title".
        /// </summary>
        private readonly string _translationBaseName;
        private bool _showGoToExtensionButton;
        private bool _showProgressBar;
        private List<BrowserViewModel> _optimizableBrowserViewModels;
        private OptimizationState _status;

        public string Title => _language.GetTranslation(_translationBaseName + ".Title");
        public OptimizationType OptimizationType => _optimizationType;
        /// <summary>
        /// Lists every browser passed in, including those that no longer need optimizing.
        /// </summary>
        public IEnumerable<BrowserType> AffectedBrowserTypes => _browserViewModels.Select(x => x.BrowserType);

        public bool ShowGoToExtensionButton
        {
            get => _showGoToExtensionButton;
            set => SetProperty(ref _showGoToExtensionButton, value);
        }

        public bool ShowProgressBar
        {
            get => _showProgressBar;
            set => SetProperty(ref _showProgressBar, value);
        }

        public List<BrowserViewModel> OptimizableBrowserViewModels
        {
            get => _optimizableBrowserViewModels;
            set => SetProperty(ref _optimizableBrowserViewModels, value);
        }

        public OptimizationState Status
        {
            get => _status;
            private set => SetProperty(ref _status, value);
        }

        public ICommand GoToExtensionViewCommand { get; }

        /// <summary>
        /// The last two arguments default to null. The StealthBrowser step calls the extension
        /// gallery for every browser, so it needs a gallery whenever browsers are given. The Backup
        /// step passes the backup service to the backup helper and to CreateBackup.
        /// </summary>
        public OptimizationTaskViewModel(
            ILanguage language, 
            OptimizeBrowserViewModel optimizeBrowserViewModel, 
            List<BrowserViewModel> browserViewModels, 
            OptimizationType optimizationType, 
            BackupService backupService = null, 
            ExtensionGalleryViewModel extensionGalleryViewModel = null)
        {
            _language = language;
            _optimizeBrowserViewModel = optimizeBrowserViewModel;
            _browserViewModels = browserViewModels;
            _optimizationType = optimizationType;
            _backupService = backupService;
            _extensionGalleryViewModel = extensionGalleryViewModel;
            _translationBaseName = $"AntiBrowserSpy.Optimization.{_optimizationType}";
            
            GoToExtensionViewCommand = new RelayCommand(GoToExtensionView);

            // Must come after all fields are assigned, because the filters read
            // _browserViewModels, _backupService and _extensionGalleryViewModel.
            CheckStatus();
        }

        /// <summary>
        /// The work runs synchronously, so the change to Running and the change to Finished are
        /// both raised within this one call. For StealthBrowser no work is done here and Status
        /// keeps the Running value set above.
        /// </summary>
        public void StartOptimization()
        {
            Status = OptimizationState.Running;
            
            switch (_optimizationType)
            {
                case OptimizationType.Settings:
                    foreach (var browserViewModel in OptimizableBrowserViewModels)
                    {
                        browserViewModel.OptimizeAllSettings();
                    }
                    Status = OptimizationState.Finished;
                    break;
                case OptimizationType.Cleanings:
                    foreach (var browserViewModel in OptimizableBrowserViewModels)
                    {
                        browserViewModel.PerformAllCleaningOptions();
                    }
                    Status = OptimizationState.Finished;
                    break;
                case OptimizationType.Backup:
                    // Gathers the underlying browser of each optimizable view model so that a
                    // single CreateBackup call covers them all.
                    var browsers = new List<TorroVia.Core.Interfaces.IBrowser>();
                    foreach (var browserViewModel in OptimizableBrowserViewModels)
                    {
                        browsers.Add(browserViewModel.GetBrowser());
                    }
                    _backupService.CreateBackup(browsers, null, true);
                    Status = OptimizationState.Finished;
                    break;
                case OptimizationType.StealthBrowser:
                    break;
            }
        }

        private void GoToExtensionView(object obj)
        {
            _optimizeBrowserViewModel.GoToExtensionView();
        }

        private void CheckStatus()
        {
            switch (_optimizationType)
            {
                case OptimizationType.Settings:
                    // A browser is kept when at least one of its settings differs from the
                    // recommendation. For example, three browsers where only one has such a
                    // setting give a one-item list and Status Open.
                    OptimizableBrowserViewModels = _browserViewModels.Where(x => x.BrowserSettingViewModels.Any(z => !z.IsSetToRecommendation)).ToList();
                    break;
                case OptimizationType.Cleanings:
                    OptimizableBrowserViewModels = _browserViewModels.Where(x => x.BrowserCleaningViewModels.Any(z => !z.IsSetToRecommendation)).ToList();
                    break;
                case OptimizationType.Backup:
                    // Each browser is checked alone by wrapping it in a single-item list, so only
                    // the browsers without a current backup remain.
                    OptimizableBrowserViewModels = _browserViewModels.Where(x => !OptimizationHelper.HasCurrentBackup(_backupService, new List<BrowserViewModel>{ x })).ToList();
                    break;
                case OptimizationType.StealthBrowser:
                    OptimizableBrowserViewModels = _browserViewModels.Where(x => !_extensionGalleryViewModel.IsExtensionActiveForBrowserType(TorroVia.Core.Enums.ExtensionType.StealthBrowser, x.BrowserType)).ToList();
                    // The extension button is shown only while at least one browser lacks the
                    // active stealth extension.
                    ShowGoToExtensionButton = OptimizableBrowserViewModels.Count > 0;
                    break;
            }

            // An empty filtered list means nothing is left to do, so the step starts as Finished;
            // this includes the case where no browsers were passed in.
            Status = OptimizableBrowserViewModels.Count > 0 ? OptimizationState.Open : OptimizationState.Finished;
        }
    }
}
