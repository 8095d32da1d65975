using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AntiBrowserSpy.Tests.Gecko;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Storage;
using TorroVia.Core.Service;
using TorroVia.TOnline.Models;
using Xunit;

namespace AntiBrowserSpy.Tests.Core
{
    public class ServiceTests
    {
        [Fact]
        public void RecommendationsAreStoredAndResetToDefault()
        {
            using var folder = new TempFolder();
            var endpoint = new StorageEndpoint<RecommendationStorage>(null, folder.Path, "recommendations.json");
            var service = new RecommendationService(null, endpoint);

            service.SetBoolRecommendation(SettingType.GeckoSendDoNotTrack, false);
            service.SetIntRecommendation(SettingType.GeckoTrackingProtection, (int)TrackingProtectionState.Strict);
            service.SetCleaningRecommendation(CleaningDataType.Passwords, true);

            var stored = new RecommendationService(null, endpoint);
            Assert.False(stored.GetBoolRecommendation(SettingType.GeckoSendDoNotTrack));
            Assert.Equal((int)TrackingProtectionState.Strict, stored.GetIntRecommendation(SettingType.GeckoTrackingProtection));
            Assert.True(stored.GetCleaningRecommendation(CleaningDataType.Passwords, false));

            stored.ResetToDefault();
            Assert.True(service.GetBoolRecommendation(SettingType.GeckoSendDoNotTrack, true));
            Assert.Equal(stored.GetDefaultIntRecommendation(SettingType.GeckoTrackingProtection), stored.GetIntRecommendation(SettingType.GeckoTrackingProtection));
            Assert.False(stored.GetCleaningRecommendation(CleaningDataType.Passwords, false));
        }

        [Fact]
        public void TwoValuedIntSettingTakesItsRecommendationFromTheBoolOne()
        {
            using var fixture = new GeckoProfileFixture();
            var setting = fixture.CreateFirefox().GetAllSettings().Single(s => s.SettingType == SettingType.GeckoSessionStoreInterval);

            Assert.True(setting.HasToggle && TorroVia.Core.Helpers.PossibleValuesHelper.IsBoolSetting(SettingType.GeckoSessionStoreInterval));
            Assert.Equal((int)SessionStoreInterval.ThirtyMinutes, setting.GetRecommendation());
            fixture.RecommendationService.SetBoolRecommendation(SettingType.GeckoSessionStoreInterval, false);
            Assert.Equal((int)SessionStoreInterval.FifteenSeconds, setting.GetRecommendation());
            Assert.True(setting.IsSetToRecommendation());
        }

        [Fact]
        public void DeletedCookiesAreCountedByDateAndDomain()
        {
            using var fixture = new GeckoProfileFixture();
            fixture.CreateDatabase("cookies.sqlite", "CREATE TABLE moz_cookies (host TEXT)",
                "INSERT INTO moz_cookies VALUES ('.tracker.com'), ('tracker.com'), ('.ads.net'), ('.obrotia.de')");
            var statistics = new CookieStatisticsService(null, new StorageEndpoint<CookieStatisticsStorage>(null, fixture.Folder.Path, "cookiestatistics.json"));
            statistics.AddCookieStatisticsProvider(fixture.CreateFirefox());

            Assert.Equal(3, statistics.FetchCookieDataFromDatabase(BrowserType.Firefox).Count());
            statistics.PullCookieDataFromDatabase();
            statistics.PullCookieDataFromDatabase(BrowserType.Chrome);

            var byDomain = statistics.GetCookieDeletionCountByDomain(BrowserType.Firefox, false).ToDictionary(x => x.Key, x => x.Value);
            Assert.Equal(2, byDomain["tracker.com"]);
            Assert.Equal(1, byDomain["ads.net"]);
            Assert.False(byDomain.ContainsKey("obrotia.de"));
            Assert.Equal(3, statistics.GetCookieDeletionCountByDate(null, true)[DateTime.Now.Date.Ticks.ToString()]);
            Assert.Empty(statistics.GetCookieDeletionCountByDate(BrowserType.Chrome, false));
        }

        [Fact]
        public async Task ObserverRaisesClosedWhenTheWatchedProcessEnds()
        {
            using var fixture = new GeckoProfileFixture();
            var executable = fixture.Folder.File("Browser7");
            File.Copy("/bin/sleep", executable);
            fixture.StorageService.SetProfilesPath(BrowserType.TOnline, fixture.ProfilesPath);
            fixture.StorageService.SetExecutablePath(BrowserType.TOnline, executable);
            IBrowser tonline = new TOnlineBrowser(null, fixture.StorageService, fixture.RecommendationService);
            using var process = Process.Start(executable, "30");
            var closed = new TaskCompletionSource<BrowserType>();
            var observer = new BrowserObserverService(null, new[] { tonline });
            observer.BrowserClosed += browserType => closed.TrySetResult(browserType);

            Assert.True(tonline.IsActive());
            observer.Start();
            process.Kill();
            process.WaitForExit();

            Assert.True(observer.IsActive());
            Assert.Equal(BrowserType.TOnline, await closed.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        }
    }
}
