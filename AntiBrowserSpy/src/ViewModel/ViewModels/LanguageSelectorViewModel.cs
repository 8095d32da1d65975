/*
 * Binds a language picker to the ILanguage service, reading both the language list and the current
 * selection directly from it. Setting the selection starts an asynchronous language switch. When
 * the service raises LanguageChanged, the selection is re-notified so the picker shows the
 * language actually in effect.
 */
using System.Collections.Generic;
using AlbeLix.ViewModels;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class LanguageSelectorViewModel : BaseViewModel
    {
        #region Fields

        private readonly IAbLog _log;
        private readonly ILanguage _language;

        #endregion
        #region Properties

        public IEnumerable<LanguageMeta> Languages => _language.Languages;

        public LanguageMeta SelectedLanguage
        {
            get => _language.SelectedLanguage;
            set
            {
                // The switch is not awaited. The continuation runs only if the task faults, and
                // then it logs the exception.
                _language.SetLanguage(value)
                    .ContinueWith(lr =>
                        {
                            if (lr.Exception != null)
                                _log?.Error("Error changing language.", lr.Exception);
                        },
                        System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
            }
        }
        #endregion
        #region Constructor & Destructor
        public LanguageSelectorViewModel(IAbLog log, ILanguage language)
        {
            _log = log;
            _language = language;

            _language.LanguageChanged += _ => InvokePropertyChanged(nameof(SelectedLanguage));
        }
        #endregion
    }
}
