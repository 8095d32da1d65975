/*
 * Holds the data for the notification shown when cleaning finishes. It provides translated header
 * texts, the app variant's name suffix and the list of per-item results. Autofac builds it through
 * the Factory delegate: the container supplies the language and variant provider, and the caller
 * passes the results.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AbLanguage.Interface;
using AntiBrowserSpy.Cleanup.ViewModel.ViewModels;
using AntiBrowserSpy.Commons.Services;

namespace AntiBrowserSpy.Cleanup.ViewModel.ViewModels
{
    internal sealed class CleaningFinishedNotificationViewModel
    {
        private readonly ILanguage _language;

        /// <summary>
        /// Text and Subtext are translated on every read rather than cached.
        /// </summary>
        public string Text => _language.GetTranslation("AntiBrowserSpy.Cleaning.AppName");

        public string Subtext => _language.GetTranslation("AntiBrowserSpy.Notification.Cleaning.Finished");

        public string AppNameSuffix { get; }

        public ObservableCollection<CleaningResultViewModel> CleaningResultViewModels { get; }

        public CleaningFinishedNotificationViewModel(
            ILanguage language,
            IAppVariantInfoProvider appVariantInfoProvider,
            IEnumerable<CleaningResultViewModel> cleaningResultViewModels)
        {
            _language = language;
            // The results are copied once at construction, so later changes to the source sequence
            // do not appear here.
            this.CleaningResultViewModels = new ObservableCollection<CleaningResultViewModel>(cleaningResultViewModels);
            this.AppNameSuffix = appVariantInfoProvider.AppNameSuffix;
        }

        /// <summary>
        /// Autofac matches the delegate's parameter to the constructor parameter by name.
        /// </summary>
        public delegate CleaningFinishedNotificationViewModel Factory(IEnumerable<CleaningResultViewModel> cleaningResultViewModels);
    }
}
