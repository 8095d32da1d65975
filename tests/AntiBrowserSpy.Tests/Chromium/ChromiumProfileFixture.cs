using System.IO;
using TorroVia.Brave.Models;
using TorroVia.Chrome.Models;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Storage;
using TorroVia.Core.Service;
using TorroVia.Edge.Models;

namespace AntiBrowserSpy.Tests.Chromium
{
    /// <summary>
    /// A Chromium user data folder in a temporary folder: a Local State that lists the profiles
    /// Default, Profile 1 (last used) and Profile 2, which has no folder; Default and Profile 1
    /// hold a Preferences file. The paths reach the browsers through the BrowserStorageService.
    /// </summary>
    public sealed class ChromiumProfileFixture : System.IDisposable
    {
        public const string ProfilesJson = "\"profile\":{\"info_cache\":{\"Default\":{\"name\":\"Person 1\"},\"Profile 1\":{},\"Profile 2\":{}},\"last_used\":\"Profile 1\"}";

        public TempFolder Folder { get; } = new TempFolder();
        public string UserDataPath { get; }
        private readonly BrowserStorageService _storageService;
        private readonly RecommendationService _recommendationService;

        public ChromiumProfileFixture(string preferences = "{}", string localState = "{" + ProfilesJson + "}")
        {
            UserDataPath = Folder.File("User Data");
            foreach (var profile in new[] { "Default", "Profile 1" })
            {
                Directory.CreateDirectory(File(profile));
                System.IO.File.WriteAllText(Preferences(profile), preferences);
            }
            System.IO.File.WriteAllText(LocalState, localState);
            System.IO.File.WriteAllText(Folder.File("browser.exe"), "");

            _storageService = new BrowserStorageService(null, new StorageEndpoint<BrowserStorage>(null, Folder.Path, "browserstorage.json"));
            _recommendationService = new RecommendationService(null, new StorageEndpoint<RecommendationStorage>(null, Folder.Path, "recommendations.json"));
        }

        /// <summary>A path in the user data folder, e.g. "Default/Cache".</summary>
        public string File(string relativePath) => Path.Combine(UserDataPath, relativePath);

        public string Preferences(string profile) => File(Path.Combine(profile, "Preferences"));

        public string LocalState => File("Local State");

        public ChromeBrowser CreateChrome() => new ChromeBrowser(null, Paths(BrowserType.Chrome), _recommendationService, new Settings());

        public EdgeBrowser CreateEdge() => new EdgeBrowser(null, Paths(BrowserType.Edge), _recommendationService, new Settings());

        public BraveBrowser CreateBrave() => new BraveBrowser(null, Paths(BrowserType.Brave), _recommendationService, new Settings());

        private BrowserStorageService Paths(BrowserType browserType)
        {
            _storageService.SetProfilesPath(browserType, UserDataPath);
            _storageService.SetExecutablePath(browserType, Folder.File("browser.exe"));
            return _storageService;
        }

        /// <summary>
        /// Creates a SQLite database in the user data folder and runs the statements on it.
        /// </summary>
        public void CreateDatabase(string relativePath, params string[] statements)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File(relativePath)));
            TestDatabase.Run(File(relativePath), statements);
        }

        public long Count(string relativePath, string query) => TestDatabase.Count(File(relativePath), query);

        public void Dispose() => Folder.Dispose();

        private sealed class Settings : IAppSettings
        {
            public string ProtectedCookieDomains => "obrotia.de";
        }
    }
}
