/*
 * Drives the automatic browser optimization dialog. Initialize builds the task list: settings and
 * cleanings always, and backup and stealth browser only when the app variant allows them. It also
 * builds two filtered, sorted views over that one list. The constructor then starts
 * StartAutomation in the background without awaiting it, and automation runs each unfinished task
 * that needs no user help, one after another with backup first, while the cleaning-active lock is
 * held. The stealth browser task is never run here; it appears only in the add-on view for the
 * user to complete.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using AlbeLix.Commands;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AlbeLix.Models;
using TorroVia.Core.Service;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class OptimizeBrowserViewModel : MessageContentViewModelBase
    {
        private readonly ILanguage _language;
        private readonly IAppVariantInfoProvider _appVariantInfoProvider;
        private readonly AppInformation _appInformation;
        private readonly BackupService _backupService;
        private readonly ExtensionGalleryViewModel _extensionGalleryViewModel;
        private readonly Action _closeMessageViewAction;

        public CollectionViewSource AddonOptimizationTaskViewSource { get; set; }

        public CollectionViewSource OptimizationTaskViewSource { get; set; }

        public ObservableCollection<OptimizationTaskViewModel> ScoreDetailViewModels { get; set; }

        public List<BrowserViewModel> BrowserViewModels { get; }

        public ICommand CloseCommand { get; }

        public OptimizeBrowserViewModel(
            IAbLog log,
            ILanguage language,
            IMessageHub messageHub,
            IAppVariantInfoProvider appVariantInfoProvider,
            AppInformation appInformation,
            BackupService backupService,
            ExtensionGalleryViewModel extensionGalleryViewModel,
            List<BrowserViewModel> browserViewModels,
            Action closeMessageViewAction) : base(log, messageHub)
        {
            _language = language;
            _appVariantInfoProvider = appVariantInfoProvider;
            _appInformation = appInformation;
            _closeMessageViewAction = closeMessageViewAction;
            _backupService = backupService;
            _extensionGalleryViewModel = extensionGalleryViewModel;
            BrowserViewModels = browserViewModels;
            CloseCommand = new RelayCommand(Close);
            Initialize();
            // Initialize must run first, since automation reads ScoreDetailViewModels. The task is
            // not awaited, so the constructor returns while tasks run, and their errors are caught
            // inside StartAutomation.
            Task.Run(StartAutomation);
        }

        public void GoToExtensionView()
        {
            // Asks for the extension gallery view to be shown, then closes this dialog.
            MessageHub.PublishOnUIThread(new ShowViewEvent("ExtensionGalleryView"));
            _closeMessageViewAction();
        }

        private void Initialize()
        {
            ScoreDetailViewModels = new ObservableCollection<OptimizationTaskViewModel>
            {
                new OptimizationTaskViewModel(_language, this, BrowserViewModels, OptimizationType.Settings, null, null),
                new OptimizationTaskViewModel(_language, this, BrowserViewModels, OptimizationType.Cleanings, null, null)
            };

            // Backup receives the backup service and stealth browser the gallery view model; the
            // other two tasks get neither.
            if (_appVariantInfoProvider.Capabilities.CanUseBackup)
            {
                ScoreDetailViewModels.Add(new OptimizationTaskViewModel(_language, this, BrowserViewModels, OptimizationType.Backup, _backupService, null));
            }

            if (_appVariantInfoProvider.Capabilities.CanUseStealthBrowser)
            {
                ScoreDetailViewModels.Add(new OptimizationTaskViewModel(_language, this, BrowserViewModels, OptimizationType.StealthBrowser, null, _extensionGalleryViewModel));
            }

            // Both views share one collection but split it with the two filters. Ready tasks that
            // need no help are sorted by OptimizationType here, and ready tasks that need help are
            // sorted by Title below.
            OptimizationTaskViewSource = new CollectionViewSource {Source = ScoreDetailViewModels, SortDescriptions = {new SortDescription("OptimizationType", ListSortDirection.Ascending)}};
            OptimizationTaskViewSource.Filter += OptimizationTaskViewSource_Filter;
            AddonOptimizationTaskViewSource = new CollectionViewSource { Source = ScoreDetailViewModels, SortDescriptions = { new SortDescription("Title", ListSortDirection.Ascending) } };
            AddonOptimizationTaskViewSource.Filter += AddonOptimizationTaskViewSource_Filter;
        }

        private async Task StartAutomation()
        {
            // The lock is taken before any task starts. It is released when the whole loop
            // ends, also when a task throws on the way.
            InFileParameterHelper.SetCleaningActiveLock(_appInformation);
            try
            {
                // Backup is picked and run before the loop so it completes before the other tasks
                // start. The loop then checks Status again, so backup runs a second time only if
                // its Status is not Finished after that first run.
                var backupOTVM = ScoreDetailViewModels.FirstOrDefault(x => x.OptimizationType == OptimizationType.Backup && IsTaskReadyToRun(x) && !DoesTaskRequireAssistance(x));
                if (backupOTVM != null)
                {
                    Log.Info($"Starting to optimize {backupOTVM.OptimizationType} for browsers {string.Join(", ", backupOTVM.AffectedBrowserTypes)}");
                    await Task.Run(() =>
                    {
                        backupOTVM.StartOptimization();
                    });
                }

                // Where is lazy, so each task's readiness is checked when the loop reaches it,
                // after the earlier tasks have finished.
                foreach (var optimizationTaskViewModel in ScoreDetailViewModels.Where(x => IsTaskReadyToRun(x) && !DoesTaskRequireAssistance(x)))
                {
                    Log.Info($"Starting to optimize {optimizationTaskViewModel.OptimizationType} for browsers {string.Join(", ", optimizationTaskViewModel.AffectedBrowserTypes)}");
                    // Each task runs on the thread pool and is awaited before the next one starts.
                    await Task.Run(() =>
                    {
                        optimizationTaskViewModel.StartOptimization();
                    });
                }
            }
            catch (Exception ex)
            {
                // A throwing task ends the loop, so later tasks are skipped; the error is logged,
                // not rethrown.
                Log.Error("Optimization failed", ex);
            }
            finally
            {
                InFileParameterHelper.ReleaseCleaningActiveLock(_appInformation);
            }
        }

        private static bool IsTaskReadyToRun(OptimizationTaskViewModel optimizationTaskViewModel)
        {
            // The null check covers filter items that are not OptimizationTaskViewModel, for which
            // the as cast yields null. Because of the && short circuit, it also keeps
            // DoesTaskRequireAssistance, which reads the item without a check, from running on
            // null.
            return optimizationTaskViewModel != null && optimizationTaskViewModel.Status != OptimizationState.Finished;
        }

        private static bool DoesTaskRequireAssistance(OptimizationTaskViewModel optimizationTaskViewModel)
        {
            // Only the stealth browser task needs the user's help.
            return optimizationTaskViewModel.OptimizationType == OptimizationType.StealthBrowser;
        }

        private static void AddonOptimizationTaskViewSource_Filter(object sender, FilterEventArgs e)
        {
            var item = e.Item as OptimizationTaskViewModel;
            e.Accepted = IsTaskReadyToRun(item) && DoesTaskRequireAssistance(item);
        }

        private static void OptimizationTaskViewSource_Filter(object sender, FilterEventArgs e)
        {
            var item = e.Item as OptimizationTaskViewModel;
            e.Accepted = IsTaskReadyToRun(item) && !DoesTaskRequireAssistance(item);
        }

        private void Close(object obj)
        {
            _closeMessageViewAction();
        }

        public delegate OptimizeBrowserViewModel Factory(List<BrowserViewModel> browserViewModels, Action closeMessageViewAction);
    }
}
