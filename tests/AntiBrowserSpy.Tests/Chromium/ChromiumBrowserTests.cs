using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TorroVia.Chromium.Helpers;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using Xunit;

namespace AntiBrowserSpy.Tests.Chromium
{
    public class ChromiumBrowserTests
    {
        private static JObject Json(string path) => JObject.Parse(File.ReadAllText(path));

        [Fact]
        public void ProfilesAreTheLocalStateEntriesThatHoldPreferences()
        {
            using var fixture = new ChromiumProfileFixture();
            Directory.CreateDirectory(fixture.File("System Profile"));
            File.WriteAllText(fixture.Preferences("System Profile"), "{}");
            var chrome = fixture.CreateChrome();

            Assert.Equal(new[] { ("Default", fixture.File("Default"), false), ("Profile 1", fixture.File("Profile 1"), true) },
                chrome.GetProfiles().Select(p => (p.Name, p.FullPath, p.IsDefault)));
            Assert.True(chrome.IsInstalled());

            File.WriteAllText(fixture.LocalState, "{\"profile\":");
            Assert.Empty(chrome.GetProfiles());
            Assert.False(chrome.IsInstalled());
        }

        [Fact]
        public void BoolSettingOfProfilesThatDisagreeIsSwitchedInEveryPreferences()
        {
            using var fixture = new ChromiumProfileFixture();
            File.WriteAllText(fixture.Preferences("Default"), "{\"enable_do_not_track\":true,\"profile\":{\"name\":\"Person 1\"}}");
            var doNotTrack = fixture.CreateChrome().GetAllSettings().Single(s => s.SettingType == SettingType.EnableDoNotTrack);

            Assert.False(doNotTrack.IsSetToRecommendation());
            Assert.Equal(Result.Success, doNotTrack.SwitchToRecommendation());

            Assert.True(doNotTrack.IsSetToRecommendation());
            Assert.All(new[] { "Default", "Profile 1" }, p => Assert.True((bool)Json(fixture.Preferences(p))["enable_do_not_track"]));
            Assert.Equal("Person 1", (string)Json(fixture.Preferences("Default"))["profile"]["name"]);
        }

        [Fact]
        public void IntSettingIsReadAndSwitchedInEveryPreferences()
        {
            using var fixture = new ChromiumProfileFixture("{\"enhanced_tracking_prevention\":{\"enabled\":true,\"user_pref\":1}}");
            var trackingPrevention = fixture.CreateEdge().GetAllSettings().Single(s => s.SettingType == SettingType.TrackingPrevention);

            Assert.Equal(1, trackingPrevention.IntValue);
            Assert.False(trackingPrevention.HasToggle);
            Assert.Equal(Result.Success, trackingPrevention.Switch(3));
            Assert.All(new[] { "Default", "Profile 1" }, p =>
            {
                var preferences = Json(fixture.Preferences(p));
                Assert.Equal(2, (int)preferences["enhanced_tracking_prevention"]["user_pref"]);
                Assert.True((bool)preferences["tracking_prevention"]["strict_inprivate"]);
            });
            Assert.Equal(3, trackingPrevention.IntValue);

            Assert.Equal(Result.Success, trackingPrevention.Switch(0));
            Assert.Equal(0, trackingPrevention.IntValue);
            Assert.False((bool)Json(fixture.Preferences("Profile 1"))["enhanced_tracking_prevention"]["enabled"]);
        }

        [Fact]
        public void LocalStateSettingIsSwitchedInLocalStateOnly()
        {
            using var fixture = new ChromiumProfileFixture(localState: "{\"brave\":{\"p3a\":{\"enabled\":true}}," + ChromiumProfileFixture.ProfilesJson + "}");
            var brave = fixture.CreateBrave();
            var p3a = brave.GetAllSettings().Single(s => s.SettingType == SettingType.BraveP3A);

            Assert.True(p3a.IsEnabled());
            Assert.Equal(Result.Success, p3a.Toggle());

            Assert.False(p3a.IsEnabled());
            Assert.False((bool)Json(fixture.LocalState)["brave"]["p3a"]["enabled"]);
            Assert.Equal(2, brave.GetProfiles().Count());
            Assert.Equal("{}", File.ReadAllText(fixture.Preferences("Default")));
        }

        [Fact]
        public void ProfileBackupIsRestored()
        {
            using var fixture = new ChromiumProfileFixture("{\"homepage\":\"https://a.example\"}");
            File.WriteAllText(fixture.File("Default/Bookmarks"), "{\"roots\":{}}");
            fixture.CreateDatabase("Profile 1/Network/Cookies", "CREATE TABLE cookies (host_key TEXT)", "INSERT INTO cookies VALUES ('.example.org')");
            var chrome = fixture.CreateChrome();
            var service = new BackupService(new BackupEndpoint(null, fixture.Folder.File("Backups")), 5, null);

            Assert.True(service.CreateBackup(new List<IBrowser> { chrome }, null, false));
            File.Delete(fixture.File("Default/Bookmarks"));
            File.WriteAllText(fixture.Preferences("Profile 1"), "{}");
            Directory.Delete(fixture.File("Profile 1/Network"), true);

            var backup = Assert.Single(service.GetBackups());
            var types = new List<BackupDataType> { BackupDataType.Bookmark, BackupDataType.Setting, BackupDataType.Cookie };
            Assert.Equal(types, backup.GetBackupDataTypes(BrowserType.Chrome).Intersect(types));
            Assert.Equal(RestoreResult.Success, service.RestoreBackup(backup, new List<RestoreDataRequest> { new RestoreDataRequest(chrome, types) }, null));

            Assert.Equal("{\"roots\":{}}", File.ReadAllText(fixture.File("Default/Bookmarks")));
            Assert.Equal("{\"homepage\":\"https://a.example\"}", File.ReadAllText(fixture.Preferences("Profile 1")));
            Assert.Equal(1, fixture.Count("Profile 1/Network/Cookies", "SELECT COUNT(*) FROM cookies"));
        }

        [Fact]
        public void ProfilesGiveTheirExtensionsFromPreferencesAndSecurePreferences()
        {
            using var fixture = new ChromiumProfileFixture("{\"extensions\":{\"settings\":{\"stealth\":{\"manifest\":{\"name\":\"Stealth\"}}}}}");
            File.WriteAllText(fixture.File("Profile 1/Secure Preferences"), "{\"extensions\":{\"settings\":{" +
                "\"stealth\":{\"first_install_time\":\"13340000000000000\",\"state\":1},\"off\":{\"first_install_time\":\"1\",\"state\":0},\"gone\":{\"state\":1}}}}");
            var chrome = fixture.CreateChrome();
            // The gallery takes each profile as its extension information.
            var profile = (IExtensionInfoProvider)chrome.GetProfiles().Single(p => p.Name == "Profile 1");

            Assert.Equal(BrowserType.Chrome, profile.GetBrowserType());
            Assert.True(profile.IsExtensionInstalled("stealth") && profile.IsExtensionActive("stealth"));
            Assert.True(profile.IsExtensionInstalled("off"));
            Assert.False(profile.IsExtensionActive("off"));
            Assert.Equal("Stealth", profile.GetExtensionName("stealth"));
            Assert.Equal(new[] { "stealth", "off" }, profile.GetInstalledExtensions());
            Assert.True(((IBrowserExtensionInfoProvider)chrome).IsExtensionActive("stealth", false));
            Assert.False(((IBrowserExtensionInfoProvider)chrome).IsExtensionInstalled("stealth", true));
        }

        [Theory]
        [InlineData("\"C:\\App\\chrome.exe\" --single-argument %1", "chrome.exe", true, "\"C:\\App\\chrome.exe\" --user-agent=\"UA 2\" --single-argument %1")]
        [InlineData("\"C:\\App\\chrome.exe\" --user-agent=\"UA 1\" --single-argument %1", "chrome.exe", true, "\"C:\\App\\chrome.exe\" --user-agent=\"UA 2\" --single-argument %1")]
        [InlineData("\"C:\\App\\chrome.exe\" --user-agent=\"UA 1\" --single-argument %1", "chrome.exe", false, "\"C:\\App\\chrome.exe\" --single-argument %1")]
        [InlineData("--profile-directory=Default", null, true, "--user-agent=\"UA 2\" --profile-directory=Default")]
        public void UserAgentParameterFollowsTheExecutableAndReplacesAnOlderOne(string commandLine, string executable, bool enabled, string expected)
        {
            Assert.Equal(expected, ChromiumAnonymizeHelperBase.SetUserAgentParameter(commandLine, executable, enabled, "--user-agent=\"UA 2\""));
        }
    }
}
