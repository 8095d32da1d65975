using System.IO;
using System.Linq;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using Xunit;

namespace AntiBrowserSpy.Tests.Gecko
{
    public class GeckoCleaningTests
    {
        private const string CreateCookies = "CREATE TABLE moz_cookies (id INTEGER PRIMARY KEY, host TEXT)";

        private static ICleaningStrategy Strategy(IBrowser browser, CleaningDataType type) => browser.GetCleaningStrategies().Single(c => c.CleaningDataType == type);

        [Fact]
        public void CookieCleaningDeletesTheRowsOfAllButTheProtectedDomains()
        {
            using var fixture = new GeckoProfileFixture();
            fixture.CreateDatabase("cookies.sqlite", CreateCookies,
                "INSERT INTO moz_cookies (host) VALUES ('.obrotia.de'), ('www.obrotia.de'), ('obrotia.de'), ('.tracker.com'), ('notobrotia.de')");
            var firefox = fixture.CreateFirefox(" obrotia.de,,");
            var cookies = Strategy(firefox, CleaningDataType.Cookies);

            Assert.Equal(new[] { ".tracker.com", "notobrotia.de" }, firefox.GetToBeDeletedCookies().OrderBy(h => h));
            Assert.False(cookies.IsCleaned);
            Assert.True(cookies.CleanUp());
            cookies.Refresh();

            Assert.True(cookies.IsCleaned);
            Assert.Equal(3, fixture.Count("cookies.sqlite", "SELECT COUNT(*) FROM moz_cookies WHERE host LIKE '%obrotia.de'"));
            Assert.Equal(3, fixture.Count("cookies.sqlite", "SELECT COUNT(*) FROM moz_cookies"));
        }

        [Fact]
        public void HistoryCleaningDeletesFileFolderAndVisits()
        {
            using var fixture = new GeckoProfileFixture();
            fixture.CreateDatabase("places.sqlite",
                "CREATE TABLE moz_places (id INTEGER PRIMARY KEY, url TEXT)",
                "CREATE TABLE moz_historyvisits (id INTEGER PRIMARY KEY, place_id INTEGER, visit_type INTEGER)",
                "CREATE TABLE moz_annos (id INTEGER PRIMARY KEY, place_id INTEGER, anno_attribute_id INTEGER)",
                "INSERT INTO moz_places (id, url) VALUES (1, 'https://a.example'), (2, 'https://b.example')",
                "INSERT INTO moz_historyvisits (place_id, visit_type) VALUES (1, 1), (2, 7)",
                "INSERT INTO moz_annos (place_id, anno_attribute_id) VALUES (1, 1), (9, 1)");
            var backups = Path.Combine(fixture.ProfilePath, "sessionstore-backups");
            Directory.CreateDirectory(backups);
            File.WriteAllText(Path.Combine(backups, "recovery.jsonlz4"), "x");
            File.WriteAllText(Path.Combine(fixture.ProfilePath, "content-prefs.sqlite"), "x");
            var history = Strategy(fixture.CreateFirefox(), CleaningDataType.History);

            Assert.False(history.IsCleaned);
            Assert.True(history.CleanUp());
            history.Refresh();

            Assert.True(history.IsCleaned);
            Assert.False(Directory.Exists(backups));
            Assert.False(File.Exists(Path.Combine(fixture.ProfilePath, "content-prefs.sqlite")));
            Assert.Equal(0, fixture.Count("places.sqlite", "SELECT COUNT(*) FROM moz_historyvisits"));
            Assert.Equal(1, fixture.Count("places.sqlite", "SELECT COUNT(*) FROM moz_annos WHERE place_id = 9"));
            Assert.Equal(2, fixture.Count("places.sqlite", "SELECT COUNT(*) FROM moz_places"));
        }

        /// <summary>
        /// The given SQL quotes strings with "...", as the browsers' SQLite accepts.
        /// </summary>
        [Fact]
        public void DownloadListAndPasswordChecksRunTheGivenSql()
        {
            using var fixture = new GeckoProfileFixture();
            fixture.CreateDatabase("places.sqlite",
                "CREATE TABLE moz_places (id INTEGER PRIMARY KEY, url TEXT)",
                "CREATE TABLE moz_historyvisits (id INTEGER PRIMARY KEY, place_id INTEGER, visit_type INTEGER)",
                "CREATE TABLE moz_anno_attributes (id INTEGER PRIMARY KEY, name TEXT)",
                "CREATE TABLE moz_annos (id INTEGER PRIMARY KEY, place_id INTEGER, anno_attribute_id INTEGER)",
                "INSERT INTO moz_places (id, url) VALUES (1, 'https://a.example'), (2, 'https://b.example/file.zip')",
                "INSERT INTO moz_historyvisits (place_id, visit_type) VALUES (1, 1), (2, 7)",
                "INSERT INTO moz_anno_attributes (id, name) VALUES (1, 'downloads/destinationFileURI'), (2, 'bookmarkProperties/description')",
                "INSERT INTO moz_annos (place_id, anno_attribute_id) VALUES (2, 1), (1, 2)");
            fixture.CreateDatabase("key4.db", "CREATE TABLE metaData (id TEXT)", "INSERT INTO metaData VALUES ('password')");
            var firefox = fixture.CreateFirefox();
            var downloads = Strategy(firefox, CleaningDataType.DownloadList);

            Assert.True(Strategy(firefox, CleaningDataType.Passwords).IsCleaned);
            Assert.False(downloads.IsCleaned);
            Assert.True(downloads.CleanUp());
            downloads.Refresh();

            Assert.True(downloads.IsCleaned);
            Assert.Equal(0, fixture.Count("places.sqlite", "SELECT COUNT(*) FROM moz_annos WHERE anno_attribute_id = 1"));
            Assert.Equal(1, fixture.Count("places.sqlite", "SELECT COUNT(*) FROM moz_annos"));
            Assert.Equal(1, fixture.Count("places.sqlite", "SELECT COUNT(*) FROM moz_places"));
        }

        [Fact]
        public void OfflineContentIsRemovedFromTheLocalCounterpartItsCheckLooksAt()
        {
            using var fixture = new GeckoProfileFixture();
            var localCache = Path.Combine(fixture.ProfilePath.Replace("Roaming", "Local"), "OfflineCache");
            Directory.CreateDirectory(localCache);
            File.WriteAllBytes(Path.Combine(localCache, "index.sqlite"), new byte[600000]);
            var offlineContent = Strategy(fixture.CreateFirefox(), CleaningDataType.OfflineContent);

            Assert.False(offlineContent.IsCleaned);
            Assert.True(offlineContent.CleanUp());
            offlineContent.Refresh();

            Assert.True(offlineContent.IsCleaned);
            Assert.False(Directory.Exists(localCache));
        }

        [Fact]
        public void FormDataCleaningDeletesTheFiles()
        {
            using var fixture = new GeckoProfileFixture();
            File.WriteAllText(Path.Combine(fixture.ProfilePath, "formhistory.sqlite"), "x");
            File.WriteAllText(Path.Combine(fixture.ProfilePath, "formhistory.dat"), "x");
            var formData = Strategy(fixture.CreateFirefox(), CleaningDataType.FormData);

            Assert.False(formData.IsCleaned);
            Assert.True(formData.CleanUp());

            Assert.True(formData.IsCleaned);
            Assert.Empty(Directory.GetFiles(fixture.ProfilePath, "formhistory.*"));
        }

        [Fact]
        public void MissingDatabasesAndTablesCountAsClean()
        {
            using var fixture = new GeckoProfileFixture();
            fixture.CreateDatabase("cookies.sqlite", "CREATE TABLE other (id INTEGER)");
            var firefox = fixture.CreateFirefox();

            foreach (var type in new[] { CleaningDataType.Cookies, CleaningDataType.DomCookies, CleaningDataType.DownloadList })
            {
                var strategy = Strategy(firefox, type);
                Assert.True(strategy.CleanUp());
                Assert.True(strategy.IsCleaned);
            }
            Assert.Empty(firefox.GetToBeDeletedCookies());
        }
    }
}
