using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AntiBrowserSpy.Tests.Gecko;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using Xunit;

namespace AntiBrowserSpy.Tests.Core
{
    public class BackupServiceTests
    {
        [Fact]
        public void PasswordBackupIsRestoredAndAWrongPasswordRefused()
        {
            using var fixture = new GeckoProfileFixture("user_pref(\"browser.startup.page\", 3);\r\n");
            fixture.CreateDatabase("cookies.sqlite", "CREATE TABLE moz_cookies (host TEXT)", "INSERT INTO moz_cookies VALUES ('.example.org')");
            var firefox = fixture.CreateFirefox();
            var service = new BackupService(new BackupEndpoint(null, fixture.Folder.File("Backups")), 5, null);
            var original = File.ReadAllText(fixture.Prefs);

            Assert.True(service.CreateBackup(new List<IBrowser> { firefox }, "secret", false));
            File.WriteAllText(fixture.Prefs, GeckoProfileFixture.Header);
            File.Delete(Path.Combine(fixture.ProfilePath, "cookies.sqlite"));

            var backup = Assert.Single(service.GetBackups());
            Assert.True(backup.HasPassword);
            Assert.Contains(BrowserType.Firefox, backup.BrowserVersions.Keys);
            Assert.Contains(BackupDataType.Cookie, backup.GetBackupDataTypes(BrowserType.Firefox));
            var request = new List<RestoreDataRequest> { new RestoreDataRequest(firefox, new List<BackupDataType> { BackupDataType.Setting, BackupDataType.Cookie }) };

            Assert.Equal(RestoreResult.PasswordFailure, service.RestoreBackup(backup, request, "wrong"));
            Assert.Equal(GeckoProfileFixture.Header, File.ReadAllText(fixture.Prefs));

            Assert.Equal(RestoreResult.Success, service.RestoreBackup(backup, request, "secret"));
            Assert.Equal(original, File.ReadAllText(fixture.Prefs));
            Assert.Equal(1, fixture.Count("cookies.sqlite", "SELECT COUNT(*) FROM moz_cookies"));
        }

        [Fact]
        public void ExtensionPrefsAtTheFileStartAreBackedUpAndRestoredIntoAnEmptyPrefsFile()
        {
            const string uuids = "user_pref(\"extensions.webextensions.uuids\", \"{\\\"a@x.org\\\":\\\"1\\\"}\");";
            using var fixture = new GeckoProfileFixture();
            File.WriteAllText(fixture.Prefs, uuids + "\r\nuser_pref(\"browser.startup.page\", 3);\r\n");
            var firefox = fixture.CreateFirefox();
            var service = new BackupService(new BackupEndpoint(null, fixture.Folder.File("Backups")), 5, null);

            Assert.True(service.CreateBackup(new List<IBrowser> { firefox }, null, false));
            File.WriteAllText(fixture.Prefs, "");
            var request = new List<RestoreDataRequest> { new RestoreDataRequest(firefox, new List<BackupDataType> { BackupDataType.Extension }) };

            Assert.Equal(RestoreResult.Success, service.RestoreBackup(Assert.Single(service.GetBackups()), request, null));
            Assert.Equal(uuids + System.Environment.NewLine, File.ReadAllText(fixture.Prefs));
        }

        [Fact]
        public void OnlyTheNewestAutomaticBackupsAreKeptAndDeletedOnesVanish()
        {
            using var fixture = new GeckoProfileFixture();
            var firefox = new List<IBrowser> { fixture.CreateFirefox() };
            var service = new BackupService(new BackupEndpoint(null, fixture.Folder.File("Backups")), 2, null);

            service.CreateBackup(firefox, null, false);
            for (var i = 0; i < 3; i++)
            {
                Thread.Sleep(20);
                service.CreateBackup(firefox, null, true);
            }

            var backups = service.GetBackups();
            Assert.Equal(new[] { true, true, false }, backups.Select(b => b.IsAutomatic));
            Assert.True(service.DeleteBackup(backups[0]));
            Assert.Equal(2, service.GetBackups().Count);
        }

        [Fact]
        public void AnUnreachableBackupFolderThrowsDirectoryNotFound()
        {
            Assert.Throws<DirectoryNotFoundException>(() => new BackupEndpoint(null, " "));
        }
    }
}
