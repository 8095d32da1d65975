/*
 * Lazily creates and caches one BrowserStorageService per provider. It is backed by a JSON storage
 * endpoint named browserstorage.json in the application's local app-data folder; the first call
 * builds it and later calls return that same instance.
 */
using TorroVia.Core.Endpoint;
using AbLog.Commons.Interfaces;
using AlbeLix.Helper;
using TorroVia.Core.Models.Storage;
using TorroVia.Core.Service;
using AbDefault;

namespace AntiBrowserSpy.Service
{
    public class BrowserStorageServiceProvider
    {
        #region Fields
        private readonly IAbLog _log;

        private BrowserStorageService _browserStorageService;
        #endregion

        #region Constructors
        public BrowserStorageServiceProvider(IAbLog log)
        {
            _log = log;
        }
        #endregion

        #region Methods
        public BrowserStorageService GetBrowserStorageService()
        {
            // The null check means construction happens on first use only.
            if (_browserStorageService == null)
            {
                _browserStorageService = new BrowserStorageService(_log, new StorageEndpoint<BrowserStorage>(_log, ApplicationPathHelper.GetApplicationLocalAppDataPath(AbstractApplication.AppInformation), "browserstorage.json"));
            }

            return _browserStorageService;
        }
        #endregion
    }
}
