using AbLog.Commons.Interfaces;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Storage;

namespace TorroVia.Core.Service
{
    /// <summary>
    /// Keeps the executable and profiles paths the user set per browser; null means the browser's
    /// default. An empty path removes the stored one.
    /// </summary>
    public class BrowserStorageService
    {
        private readonly IAbLog _log;
        private readonly StorageEndpoint<BrowserStorage> _storageEndpoint;
        private readonly BrowserStorage _storage;

        public BrowserStorageService(IAbLog log, StorageEndpoint<BrowserStorage> storageEndpoint)
        {
            _log = log;
            _storageEndpoint = storageEndpoint;
            _storage = storageEndpoint.Read();
        }

        public string GetExecutablePath(BrowserType browserType) => _storage.ExecutablePaths.TryGetValue(browserType, out var path) ? path : null;

        public string GetProfilesPath(BrowserType browserType) => _storage.ProfilesPaths.TryGetValue(browserType, out var path) ? path : null;

        public bool SetExecutablePath(BrowserType browserType, string path) => Set(_storage.ExecutablePaths, browserType, path);

        public bool SetProfilesPath(BrowserType browserType, string path) => Set(_storage.ProfilesPaths, browserType, path);

        private bool Set(System.Collections.Generic.Dictionary<BrowserType, string> paths, BrowserType browserType, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                paths.Remove(browserType);
            }
            else
            {
                paths[browserType] = path;
            }

            _log?.Info($"Stored path of {browserType}: {path}");
            return _storageEndpoint.Write(_storage);
        }
    }
}
