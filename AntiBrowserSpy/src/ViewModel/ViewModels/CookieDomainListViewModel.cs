/*
 * Splits cookie domains into a protected list and an unprotected list and moves selected entries
 * between them. Unprotected domains come from the cookie providers of all installed browsers,
 * merged without duplicates. Protected domains come from a comma-separated AppSettings string, and
 * any domain in that string is left out of the unprotected list. The lists are rebuilt when a
 * browser stops being active, after a Cookies cleaning, and when installation state changes, and
 * selections are carried over by domain name. Each move writes the protected list back to
 * AppSettings and saves it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using AlbeLix.Commands;
using AlbeLix.Extensions.System.Threading.Tasks;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class CookieDomainListViewModel : AntiBrowserSpyBaseViewModel
    {
        #region Fields

        private readonly IBrowserManagementService _browserManagementService;
        private readonly AppSettings _appSettings;

        #endregion
        
        #region Properties

        /// <summary>
        /// Observable so the view sees adds and removes. MoveSelectedDomains moves item instances
        /// directly between these two collections.
        /// </summary>
        public ICollection<CookieDomainViewModel> UnprotectedCookieDomains { get; } = new ObservableCollection<CookieDomainViewModel>();
        public ICollection<CookieDomainViewModel> ProtectedCookieDomains { get; } = new ObservableCollection<CookieDomainViewModel>();
        /// <summary>
        /// Backs a select-all checkbox. The getter is true only for a non-empty list with every
        /// item selected, and the setter applies the value to every item.
        /// </summary>
        public bool AreAllUnprotectedDomainsSelected
        {
            get => AreAllDomainsSelected(UnprotectedCookieDomains);
            set => SelectAllDomains(UnprotectedCookieDomains, value);
        }

        public bool AreAllProtectedDomainsSelected
        {
            get => AreAllDomainsSelected(ProtectedCookieDomains);
            set => SelectAllDomains(ProtectedCookieDomains, value);
        }
        
        #endregion
        #region Commands

        public ICommand ProtectSelectedDomainsCommand { get; }
        public ICommand UnprotectSelectedDomainsCommand { get; }
        
        #endregion
        #region Constructor & Destructor
        
        public CookieDomainListViewModel(IBrowserManagementService browserManagementService, AppSettings appSettings, 
            IMessageHub messageHub, IAbLog log) : base(log, messageHub)
        {
            _browserManagementService = browserManagementService;
            _appSettings = appSettings;
            
            // When the user closes a browser window, lets refresh our lists
            MessageHub.Subscribe<BrowserActiveEvent>(OnBrowserActive);
            
            // Handled only for the Cookies data type, which BrowserCleaningViewModel publishes
            // after a successful cleanup.
            MessageHub.Subscribe<CleaningValueChangedEvent>(OnCleaningValueChanged);
            // Any change in installation state reloads both lists in the background, with
            // exceptions logged.
            MessageHub.Subscribe<IsInstalledChangedEvent>(_ => RefreshListsAsync().WithExceptionLogging(Log));

            // The command is enabled only while at least one unprotected domain is selected. The
            // unprotect command mirrors this for the protected list.
            ProtectSelectedDomainsCommand = new RelayCommand(o =>
            {
                MoveSelectedDomains(UnprotectedCookieDomains, ProtectedCookieDomains);
            }, o => AreDomainsSelected(UnprotectedCookieDomains));

            UnprotectSelectedDomainsCommand = new RelayCommand(o =>
            {
                MoveSelectedDomains(ProtectedCookieDomains, UnprotectedCookieDomains);
            }, o => AreDomainsSelected(ProtectedCookieDomains));

            // The first load runs synchronously on the constructing thread. Later refreshes load
            // on the thread pool.
            InitDomainLists();
        }

        private void OnBrowserActive(BrowserActiveEvent message)
        {
            // Refreshes only when a browser becomes inactive; activation events are ignored.
            if (!message.IsActive) RefreshListsAsync().WithExceptionLogging(Log);
        }

        private void OnCleaningValueChanged(CleaningValueChangedEvent message)
        {
            if(message.CleaningDataType == CleaningDataType.Cookies)
                RefreshListsAsync().WithExceptionLogging(Log);
        }

        #endregion

        #region Methods

        private void InitDomainLists()
        {
            ApplyDomainLists(LoadCookieDomains());
        }
        
        private List<string> LoadCookieDomains()
        {
            // Load cookie domains of all installed browser
            var browserList = _browserManagementService.GetAllInstalledBrowsers();
            // Aggregate throws on an empty sequence, hence the count check. For example, providers
            // with {a, b} and {b, c} union to a, b, c. ToList materialises the deferred unions
            // here, which is on the thread pool during refreshes.
            var cookieDomains = (browserList.Count > 0
                    ? browserList.Select(m => CookieHelper.GetDistinctDomains(m.CookieProvider))
                        .Aggregate((a, b) => a.Union(b))
                    : new List<string>())
                .ToList();

            Log?.Info($"Loaded unprotected cookie domains: {cookieDomains.Count}");
            return cookieDomains;
        }

        private void ApplyDomainLists(List<string> cookieDomains)
        {
            // Both lists are refilled with new item instances, so selections are lost unless the
            // caller restores them, as RefreshListsAsync does.
            ProtectedCookieDomains.Clear();
            UnprotectedCookieDomains.Clear();
            
            // Blank entries are dropped but the others are not trimmed. For example,
            // "a.com,,b.com" gives two domains, and an empty setting gives none.
            var protectedDomains = _appSettings.ProtectedCookieDomains
                .Split(',')
                .Where(d => !string.IsNullOrWhiteSpace(d))
                .ToList();
            
            Log?.Info($"Loaded protected cookie domains: {protectedDomains.Count}");
            // Protected domains are listed even when no installed browser currently holds cookies
            // for them.
            foreach (var domain in protectedDomains)
                ProtectedCookieDomains.Add(new CookieDomainViewModel(domain));
            
            // The comparison is an exact string match, so only identical names are excluded from
            // the unprotected list.
            foreach (var domain in cookieDomains.Where(d => !protectedDomains.Contains(d)))
                UnprotectedCookieDomains.Add(new CookieDomainViewModel(domain));
        }
        
        /// <summary>
        /// Selected names are captured first, because ApplyDomainLists replaces every item and the
        /// old selection flags go with them.
        /// </summary>
        private async Task RefreshListsAsync()
        {
            var selectedProtectedDomains = ProtectedCookieDomains
                .Where(cd => cd.IsSelected)
                .Select(cd => cd.Name)
                .ToList();
            
            var selectedUnprotectedDomains = UnprotectedCookieDomains
                .Where(cd => cd.IsSelected)
                .Select(cd => cd.Name)
                .ToList();

            // The await has no ConfigureAwait(false), so it resumes on the captured
            // synchronization context, if any, before the collections are changed.
            ApplyDomainLists(await Task.Run(LoadCookieDomains));

            SelectDomains(UnprotectedCookieDomains, selectedUnprotectedDomains);
            SelectDomains(ProtectedCookieDomains, selectedProtectedDomains);
        }

        private static void SelectDomains(ICollection<CookieDomainViewModel> domains, IEnumerable<string> selectedDomains)
        {
            // With nothing selected, the fresh items keep their default unselected state.
            // Otherwise each item's flag is set by a name match.
            if (selectedDomains.Any())
            {
                foreach (var domainViewModel in domains)
                {
                    domainViewModel.IsSelected = selectedDomains.Contains(domainViewModel.Name);
                }
            }
        }

        private void SaveProtectedDomains()
        {
            Log?.Info($"Saving {ProtectedCookieDomains.Count} protected cookie domains to Settings...");
            
            // Stored in list order, for example "a.com,b.com". ApplyDomainLists reads the same
            // format back.
            _appSettings.ProtectedCookieDomains = string.Join(",", ProtectedCookieDomains.Select(cd => cd.Name));
            _appSettings.Save();
        }

        private void MoveSelectedDomains(ICollection<CookieDomainViewModel> sourceDomains, ICollection<CookieDomainViewModel> targetDomains)
        {
            // Materialised first, because removing items from the source while enumerating it
            // would throw.
            var moveDomains = sourceDomains
                .Where(cd => cd.IsSelected)
                .ToList();

            foreach (var selectedDomain in moveDomains)
            {
                sourceDomains.Remove(selectedDomain);
                targetDomains.Add(selectedDomain);
            }

            // Moving changes both lists' counts. For example, moving every unprotected domain
            // empties that list, so its select-all flag turns false.
            InvokePropertyChanged(nameof(AreAllUnprotectedDomainsSelected));
            InvokePropertyChanged(nameof(AreAllProtectedDomainsSelected));
            
            SaveProtectedDomains();
        }
        
        /// <summary>
        /// Used as each command's CanExecute. Raising the select-all notifications here keeps both
        /// checkboxes in step with single-item selections whenever WPF re-queries commands.
        /// </summary>
        private bool AreDomainsSelected(ICollection<CookieDomainViewModel> domains)
        {
            if (domains == ProtectedCookieDomains)
            {
                InvokePropertyChanged(nameof(AreAllProtectedDomainsSelected));
            }
            else if (domains.Equals(UnprotectedCookieDomains))
            {
                InvokePropertyChanged(nameof(AreAllUnprotectedDomainsSelected));
            }

            return domains.Any(cd => cd.IsSelected);
        }

        private static bool AreAllDomainsSelected(ICollection<CookieDomainViewModel> domains)
        {
            // Three of three selected gives true. An empty list gives false even though no item is
            // unselected.
            return domains.Count > 0 && domains.Count(cd => cd.IsSelected).Equals(domains.Count);
        }
        
        private static void SelectAllDomains(ICollection<CookieDomainViewModel> domains, bool value = true)
        {
            foreach (var domain in domains)
                domain.IsSelected = value;
        }
        #endregion
    }
}
