using System.IO;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Storage;
using TorroVia.Core.Service;
using TorroVia.Firefox.Models;

namespace AntiBrowserSpy.Tests.Gecko
{
    /// <summary>
    /// A Firefox installation in a temporary folder: profiles.ini and one profile with prefs.js under
    /// Roaming, as on Windows, and the paths handed to the browser through the BrowserStorageService.
    /// </summary>
    public sealed class GeckoProfileFixture : System.IDisposable
    {
        public const string Header = "// Mozilla User Preferences\r\n\r\n";

        public TempFolder Folder { get; } = new TempFolder();
        public string ProfilePath { get; }
        public string ProfilesPath { get; }
        public BrowserStorageService StorageService { get; }
        public RecommendationService RecommendationService { get; }

        public GeckoProfileFixture(string prefs = "")
        {
            ProfilesPath = Folder.File(Path.Combine("Roaming", "Profiles"));
            ProfilePath = Path.Combine(ProfilesPath, "abc.default");
            Directory.CreateDirectory(ProfilePath);
            File.WriteAllText(Folder.File(Path.Combine("Roaming", "profiles.ini")), "[General]\r\nStartWithLastProfile=1\r\n\r\n[Profile0]\r\nName=default\r\nIsRelative=1\r\nPath=Profiles/abc.default\r\nDefault=1\r\n");
            File.WriteAllText(Prefs, Header + prefs);
            File.WriteAllText(Folder.File("firefox.exe"), "");

            StorageService = new BrowserStorageService(null, new StorageEndpoint<BrowserStorage>(null, Folder.Path, "browserstorage.json"));
            RecommendationService = new RecommendationService(null, new StorageEndpoint<RecommendationStorage>(null, Folder.Path, "recommendations.json"));
        }

        public string Prefs => Path.Combine(ProfilePath, "prefs.js");

        public FirefoxBrowser CreateFirefox(string protectedDomains = "obrotia.de")
        {
            StorageService.SetProfilesPath(TorroVia.Core.Enums.BrowserType.Firefox, ProfilesPath);
            StorageService.SetExecutablePath(TorroVia.Core.Enums.BrowserType.Firefox, Folder.File("firefox.exe"));
            return new FirefoxBrowser(null, StorageService, RecommendationService, new Settings { ProtectedCookieDomains = protectedDomains });
        }

        /// <summary>
        /// Creates a SQLite database in the profile and runs the statements on it.
        /// </summary>
        public void CreateDatabase(string fileName, params string[] statements)
        {
            TestDatabase.Run(Path.Combine(ProfilePath, fileName), statements);
        }

        public long Count(string fileName, string query) => TestDatabase.Count(Path.Combine(ProfilePath, fileName), query);

        public void Dispose() => Folder.Dispose();

        private sealed class Settings : IAppSettings
        {
            public string ProtectedCookieDomains { get; set; }
        }
    }
}
