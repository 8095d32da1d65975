using System.IO;
using System.Linq;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using Xunit;

namespace AntiBrowserSpy.Tests.Chromium
{
    public class ChromiumCleaningTests
    {
        private static ICleaningStrategy Strategy(IBrowser browser, CleaningDataType type) => browser.GetCleaningStrategies().Single(c => c.CleaningDataType == type);

        [Fact]
        public void CookieCleaningKeepsTheProtectedDomainsInOldAndNewCookieDatabases()
        {
            using var fixture = new ChromiumProfileFixture();
            const string create = "CREATE TABLE cookies (host_key TEXT)";
            fixture.CreateDatabase("Default/Cookies", create, "INSERT INTO cookies VALUES ('.obrotia.de'), ('www.obrotia.de'), ('.tracker.com')");
            fixture.CreateDatabase("Profile 1/Network/Cookies", create, "INSERT INTO cookies VALUES ('obrotia.de'), ('ads.example'), ('notobrotia.de')");
            var chrome = fixture.CreateChrome();
            var cookies = Strategy(chrome, CleaningDataType.Cookies);

            Assert.Equal(new[] { "ads.example", "notobrotia.de", "obrotia.de", "tracker.com", "www.obrotia.de" }, CookieHelper.GetDistinctDomains(chrome.CookieProvider).OrderBy(h => h));
            Assert.Equal(new[] { ".tracker.com", "ads.example", "notobrotia.de" }, chrome.GetToBeDeletedCookies().OrderBy(h => h));
            Assert.False(cookies.IsCleaned);
            Assert.True(cookies.CleanUp());
            cookies.Refresh();

            Assert.True(cookies.IsCleaned);
            Assert.Equal(2, fixture.Count("Default/Cookies", "SELECT COUNT(*) FROM cookies"));
            Assert.Equal(1, fixture.Count("Profile 1/Network/Cookies", "SELECT COUNT(*) FROM cookies"));
        }

        /// <summary>
        /// The other tables of each kind are missing, which is no failure.
        /// </summary>
        [Theory]
        [InlineData(CleaningDataType.History, "History", "visits")]
        [InlineData(CleaningDataType.DownloadList, "History", "downloads")]
        [InlineData(CleaningDataType.FormData, "Web Data", "autofill")]
        [InlineData(CleaningDataType.Passwords, "Login Data", "logins")]
        public void TableKindsDeleteTheRowsOfEveryProfile(CleaningDataType type, string database, string table)
        {
            using var fixture = new ChromiumProfileFixture();
            foreach (var profile in new[] { "Default", "Profile 1" })
            {
                fixture.CreateDatabase($"{profile}/{database}", $"CREATE TABLE {table} (id INTEGER)", $"INSERT INTO {table} VALUES (1)");
            }
            var strategy = Strategy(fixture.CreateChrome(), type);

            Assert.False(strategy.IsCleaned);
            Assert.True(strategy.CleanUp());
            strategy.Refresh();

            Assert.True(strategy.IsCleaned);
            Assert.Equal(0, fixture.Count($"Profile 1/{database}", $"SELECT COUNT(*) FROM {table}"));
        }

        [Theory]
        [InlineData(CleaningDataType.Cache, "Default/Cache/data_0")]
        [InlineData(CleaningDataType.Cache, "Profile 1/History-journal")]
        [InlineData(CleaningDataType.Cache, "CrashpadMetrics.pma")]
        [InlineData(CleaningDataType.DomCookies, "Default/Local Storage/leveldb/000003.log")]
        [InlineData(CleaningDataType.SiteData, "Profile 1/IndexedDB/https_a.example_0.indexeddb.leveldb/LOG")]
        [InlineData(CleaningDataType.SiteData, "Default/Session Storage/CURRENT")]
        [InlineData(CleaningDataType.History, "Default/JumpListIconsRecentClosed/a.ico")]
        [InlineData(CleaningDataType.DownloadList, "Default/DownloadMetadata")]
        public void FileAndFolderKindsDeleteTheirFiles(CleaningDataType type, string file)
        {
            using var fixture = new ChromiumProfileFixture();
            Directory.CreateDirectory(Path.GetDirectoryName(fixture.File(file)));
            File.WriteAllText(fixture.File(file), "x");
            var strategy = Strategy(fixture.CreateEdge(), type);

            Assert.False(strategy.IsCleaned);
            Assert.True(strategy.CleanUp());

            Assert.True(strategy.IsCleaned);
            Assert.False(File.Exists(fixture.File(file)));
        }
    }
}
