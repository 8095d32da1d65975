using System.Collections.Generic;
using System.IO;
using System.Linq;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Tests.Commons;
using Autofac;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;
using Xunit;

namespace AntiBrowserSpy.Tests.Cleanup
{
    /// <summary>
    /// The Cleanup program's run, through the calls CleanupExecutionService makes (it needs WPF's
    /// dispatcher and tray icon): CleanupSettings.json as the main program writes it, the chosen
    /// installed browsers, each cleaning that the recommendations mark.
    /// </summary>
    public class ScheduledCleanupRunTests
    {
        private static List<(BrowserType, CleaningDataType, bool)> CleanUp(ProgramContainer program, List<IBrowser> browsers)
        {
            var recommendationService = program.Container.Resolve<RecommendationService>();
            var results = new List<(BrowserType, CleaningDataType, bool)>();
            foreach (var browser in browsers)
            {
                foreach (var cleaningStrategy in browser.GetCleaningStrategies())
                {
                    if (recommendationService.GetCleaningRecommendation(cleaningStrategy.CleaningDataType, false))
                    {
                        results.Add((browser.BrowserType, cleaningStrategy.CleaningDataType, cleaningStrategy.CleanUp()));
                    }
                }
            }

            return results;
        }

        private static ScheduledCleanupSettings Schedule(ProgramContainer program, params BrowserType[] browserTypes)
        {
            program.Store<ScheduledCleanupSettings>("CleanupSettings.json").Write(new ScheduledCleanupSettings { TaskActive = true, BrowserTypes = browserTypes.ToList() });
            return program.Store<ScheduledCleanupSettings>("CleanupSettings.json").Read();
        }

        [Fact]
        public void ARunCleansWhatTheRecommendationsMarkAndNothingElse()
        {
            using var program = new ProgramContainer();
            var firefox = program.Install(BrowserType.Firefox);
            foreach (var file in new[] { "formhistory.sqlite", "content-prefs.sqlite", "logins.json" })
            {
                File.WriteAllText(Path.Combine(firefox.ProfilePath, file), "x");
            }

            program.Container.Resolve<RecommendationService>().SetCleaningRecommendation(CleaningDataType.History, false);
            var settings = Schedule(program, BrowserType.Firefox, BrowserType.Chrome);

            var results = CleanUp(program, program.ChosenBrowsers(settings));

            Assert.Equal(new[] { CleaningDataType.Cache, CleaningDataType.Cookies, CleaningDataType.DownloadList, CleaningDataType.DomCookies,
                CleaningDataType.FormData, CleaningDataType.OfflineContent }, results.Select(r => r.Item2));
            Assert.All(results, r => Assert.True(r.Item1 == BrowserType.Firefox && r.Item3));
            Assert.Equal(new[] { "content-prefs.sqlite", "logins.json", "prefs.js" }, Directory.GetFiles(firefox.ProfilePath).Select(Path.GetFileName).OrderBy(f => f));
        }
    }
}
