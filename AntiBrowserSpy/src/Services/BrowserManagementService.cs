/*
 * Builds one view model per browser type once, at construction, and answers lookups over that
 * fixed list: installed browsers, a browser by type, the full list and the default browser.
 * BrowserViewModelComparer orders view models by four keys in turn: the default browser first,
 * then installed ones, then display name, then enum value.
 */
namespace AntiBrowserSpy.Services
{
    public sealed class BrowserManagementService : IBrowserManagementService
    {
        #region Private Variables

        private readonly IBrowserFactory _browserFactory;
        private readonly BrowserViewModel.Factory _createBrowserViewModel;

        /// <summary>
        /// Filled only by InitializeBrowsers and ordered as Enum.GetValues returns the types. It
        /// holds at most one entry per BrowserType.
        /// </summary>
        private readonly List<BrowserViewModel> _browserViewModels = [];
        #endregion

        #region Constructor

        public BrowserManagementService(IBrowserFactory browserFactory, BrowserViewModel.Factory browserVmFactory)
        {
            _browserFactory = browserFactory;
            _createBrowserViewModel = browserVmFactory;
            InitializeBrowsers();
        }
        #endregion

        #region Private Methods

        private void InitializeBrowsers()
        {
            // Enum.GetValues gives every value of BrowserType, so adding a value to the enum adds
            // a view model without other changes. A type the factory does not build is skipped.
            foreach (BrowserType val in Enum.GetValues(typeof(BrowserType)))
            {
                IBrowser browser = _browserFactory.CreateBrowser(val);
                if (browser != null)
                {
                    _browserViewModels.Add(_createBrowserViewModel(browser));
                }
            }
        }
        #endregion

        #region Public Methods

        public List<BrowserViewModel> GetAllInstalledBrowsers()
        {
            // Builds a new list on each call from IsInstalled as it stands at that moment.
            return _browserViewModels.Where(x => x.IsInstalled).ToList();
        }

        public BrowserViewModel GetBrowserViewModelByBrowserType(BrowserType browserType)
        {
            // Returns null for a type the factory did not build.
            return _browserViewModels.FirstOrDefault(x => x.BrowserType == browserType);
        }

        public List<BrowserViewModel> GetAllBrowsers()
        {
            // Returns the stored list itself rather than a copy, so a caller's changes to it show
            // up in every later lookup.
            return _browserViewModels;
        }

        public BrowserType? GetDefaultBrowserType()
        {
            // Null when no view model is the default. If several are, the first in enum order
            // wins.
            return _browserViewModels.FirstOrDefault(x => x.IsDefaultBrowser)?.BrowserType;
        }
        #endregion
    }

    public sealed class BrowserViewModelComparer : IComparer<BrowserViewModel>, IComparer
    {
        public static BrowserViewModelComparer Instance { get; } = new();

        public int Compare(BrowserViewModel x, BrowserViewModel y)
        {
            if (ReferenceEquals(x, y)) return 0;
            // A null sorts before any view model.
            if (x is null) return -1;
            if (y is null) return 1;

            // The arguments are reversed so that true sorts before false. For a default x and a
            // non-default y, false.CompareTo(true) gives -1, so x comes first.
            var defaultCompare = y.IsDefaultBrowser.CompareTo(x.IsDefaultBrowser);
            if (defaultCompare != 0) return defaultCompare;

            var installedCompare = y.IsInstalled.CompareTo(x.IsInstalled);
            if (installedCompare != 0) return installedCompare;

            var nameCompare = StringComparer.CurrentCultureIgnoreCase.Compare(x.BrowserTypeString, y.BrowserTypeString);
            if (nameCompare != 0) return nameCompare;

            // The enum value is the last tie-break, so names that are equal when case is ignored
            // still get a fixed order.
            return x.BrowserType.CompareTo(y.BrowserType);
        }

        /// <summary>
        /// Lets non-generic consumers use the same ordering. An argument that is not a
        /// BrowserViewModel throws on the cast.
        /// </summary>
        int IComparer.Compare(object? x, object? y)
        {
            return Compare((BrowserViewModel?)x, (BrowserViewModel?)y);
        }
    }
}
