using System;
using System.IO;
using System.Linq;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using Xunit;

namespace AntiBrowserSpy.Tests.Gecko
{
    public class GeckoBrowserTests
    {
        [Fact]
        public void StoredPathsAndProfilesIniGiveTheProfile()
        {
            using var fixture = new GeckoProfileFixture();
            Directory.CreateDirectory(Path.Combine(fixture.ProfilesPath, "stray"));

            var firefox = fixture.CreateFirefox();

            Assert.Equal(fixture.Folder.File("firefox.exe"), firefox.ExecutablePath);
            var profile = Assert.Single(firefox.GetProfiles());
            Assert.Equal(("default", fixture.ProfilePath, true), (profile.Name, profile.FullPath, profile.IsDefault));
            Assert.True(firefox.IsInstalled());
        }

        [Fact]
        public void SettingIsReadFromPrefsAndSwitchedToItsRecommendation()
        {
            using var fixture = new GeckoProfileFixture("user_pref(\"privacy.donottrackheader.enabled\", false);\r\n");
            var firefox = fixture.CreateFirefox();
            var doNotTrack = firefox.GetAllSettings().Single(s => s.SettingType == SettingType.GeckoSendDoNotTrack);

            Assert.False(doNotTrack.IsEnabled());
            Assert.False(doNotTrack.IsSetToRecommendation());
            Assert.Equal(Result.Success, doNotTrack.SwitchToRecommendation());

            Assert.Contains("user_pref(\"privacy.donottrackheader.enabled\", true);", File.ReadAllText(fixture.Prefs));
            Assert.True(firefox.GetAllSettings().Single(s => s.SettingType == SettingType.GeckoSendDoNotTrack).IsSetToRecommendation());
        }

        [Fact]
        public void APrefAtTheFileStartIsReadAndReplacedAndAnEmptyPrefsFileTakesTheSetting()
        {
            using var fixture = new GeckoProfileFixture();
            File.WriteAllText(fixture.Prefs, "user_pref(\"privacy.donottrackheader.enabled\", true);\r\n");
            var doNotTrack = fixture.CreateFirefox().GetAllSettings().Single(s => s.SettingType == SettingType.GeckoSendDoNotTrack);

            Assert.True(doNotTrack.IsEnabled());
            Assert.Equal(Result.Success, doNotTrack.Toggle());
            Assert.Equal("user_pref(\"privacy.donottrackheader.enabled\", false);\r\n", File.ReadAllText(fixture.Prefs));

            File.WriteAllText(fixture.Prefs, "");
            doNotTrack = fixture.CreateFirefox().GetAllSettings().Single(s => s.SettingType == SettingType.GeckoSendDoNotTrack);
            Assert.Equal(Result.Success, doNotTrack.SwitchToRecommendation());
            Assert.Equal("user_pref(\"privacy.donottrackheader.enabled\", true);\r\n", File.ReadAllText(fixture.Prefs));
        }

        [Fact]
        public void TrackingProtectionIsTheCategoryStringAndChildrenFollowTheirParent()
        {
            using var fixture = new GeckoProfileFixture("user_pref(\"browser.contentblocking.category\", \"strict\");\r\nuser_pref(\"browser.safebrowsing.phishing.enabled\", false);\r\n");
            var settings = fixture.CreateFirefox().GetAllSettings().ToList();
            var trackingProtection = settings.Single(s => s.SettingType == SettingType.GeckoTrackingProtection);

            Assert.Equal((int)TrackingProtectionState.Strict, trackingProtection.IntValue);
            Assert.False(trackingProtection.HasToggle);
            Assert.Equal(Result.Success, trackingProtection.Switch((int)TrackingProtectionState.Custom));
            Assert.Contains("user_pref(\"browser.contentblocking.category\", \"custom\");", File.ReadAllText(fixture.Prefs));

            var antiPhishing = settings.Single(s => s.SettingType == SettingType.GeckoAntiPhishing);
            var downloads = Assert.Single(antiPhishing.Children);
            Assert.False(downloads.IsSettable());
            Assert.Equal(Result.Success, antiPhishing.Toggle());
            Assert.True(downloads.IsSettable());
        }

        /// <summary>
        /// As BrowserSettingViewModel.GetPossibleValues parses it.
        /// </summary>
        [Fact]
        public void EveryRecommendationIsAMemberOfTheSettingsValueType()
        {
            using var fixture = new GeckoProfileFixture();

            Assert.All(fixture.CreateFirefox().GetAllSettings(), setting =>
                Assert.Contains((int)Enum.Parse(setting.ValueType, setting.GetRecommendation().ToString()), PossibleValuesHelper.GetValueList(setting.ValueType)));
        }

        [Fact]
        public void OptimizingTheTopLevelSettingsBringsTheirChildrenToTheirRecommendation()
        {
            using var fixture = new GeckoProfileFixture("user_pref(\"browser.safebrowsing.phishing.enabled\", false);\r\n" +
                "user_pref(\"browser.safebrowsing.downloads.enabled\", false);\r\n" +
                "user_pref(\"browser.safebrowsing.downloads.remote.block_uncommon\", false);\r\n" +
                "user_pref(\"signon.autofillForms\", true);\r\n");
            var settings = fixture.CreateFirefox().GetAllSettings().ToList();

            Assert.All(settings.Where(s => s.ParentSetting == null), s => Assert.Equal(Result.Success, s.SwitchToRecommendation()));

            Assert.All(settings, s =>
            {
                s.Refresh();
                Assert.True(s.IsSetToRecommendation(), s.SettingType.ToString());
            });
        }

        [Fact]
        public void AnonymizedUserAgentIsWrittenAndRemovedWhole()
        {
            using var fixture = new GeckoProfileFixture("user_pref(\"browser.startup.page\", 3);\r\n");
            var firefox = fixture.CreateFirefox();

            Assert.True(firefox.SetUserAgentAnonymized(true));
            Assert.Contains("; Win64; x64;", File.ReadAllText(fixture.Prefs));
            Assert.True(firefox.IsUserAgentAnonymized());

            Assert.True(firefox.SetUserAgentAnonymized(false));
            var prefs = File.ReadAllText(fixture.Prefs);
            Assert.DoesNotContain("Firefox/", prefs);
            Assert.Contains("user_pref(\"browser.startup.page\", 3);", prefs);
        }

        [Fact]
        public void ExtensionsAreFoundInExtensionsJsonByIdAsItIsNow()
        {
            using var fixture = new GeckoProfileFixture();
            var firefox = fixture.CreateFirefox();
            var browserProvider = (IBrowserExtensionInfoProvider)firefox;
            var profileProvider = firefox.GetProfiles().Single().ExtensionInfoProvider;
            Assert.False(profileProvider.IsExtensionInstalled("stealthbrowser-firefox@obrotia.de"));

            File.WriteAllText(Path.Combine(fixture.ProfilePath, "extensions.json"),
                "{\"schemaVersion\":36,\"addons\":[{\"id\":\"other@x.org\",\"active\":true,\"installDate\":5}," +
                "{\"id\":\"stealthbrowser-firefox@obrotia.de\",\"active\":false,\"installDate\":1700000000000,\"defaultLocale\":{\"name\":\"Stealth\"}}]}");

            Assert.True(profileProvider.IsExtensionInstalled("stealthbrowser-firefox@obrotia.de"));

            Assert.True(browserProvider.IsExtensionInstalled("stealthbrowser-firefox@obrotia.de", true));
            Assert.False(browserProvider.IsExtensionActive("stealthbrowser-firefox@obrotia.de", false));
            Assert.False(browserProvider.IsExtensionInstalled("missing@obrotia.de", false));
            Assert.Equal("Stealth", profileProvider.GetExtensionName("stealthbrowser-firefox@obrotia.de"));
            Assert.Equal(new[] { "other@x.org", "stealthbrowser-firefox@obrotia.de" }, profileProvider.GetInstalledExtensions());
        }
    }
}
