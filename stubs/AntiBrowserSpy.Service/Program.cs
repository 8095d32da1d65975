// Stand-in for the Windows service "AntiBrowserSpy.Service", which is not in the first commit. The
// main program's stealth browser service hands Chrome, Edge and Vivaldi to it over two named pipes:
// it sends ANON_/DEANON_ requests on "AntiBrowserSpy.Service.Send" and waits for the
// ANONRESULT_/DEANONRESULT_ answers on "AntiBrowserSpy.Service.Receive". This program is the other
// end: it builds the named browser through BrowserFactory, switches its user agent through
// IAnonymize and answers with the result. It runs as a console program in the user's session until
// Ctrl+C, not as a Windows service; on Windows it needs admin rights for the registry and shortcut
// changes. It logs to Service_logfile.log in the program's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AbLog;
using AbLog.Commons.Enumerations;
using AbLog.Commons.Interfaces;
using AlbeLix.Helpers;
using AlbeLix.Models;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Model.Pipe;
using AntiBrowserSpy.Commons.Service;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Storage;
using TorroVia.Core.Service;

namespace AntiBrowserSpy.Service
{
    internal static class Program
    {
        private const string CompanyName = "Obrotia";
        private const string AppName = "AntiBrowserSpy";

        private static void Main()
        {
            var dataFolder = ApplicationPathHelper.GetApplicationLocalAppDataPath(CompanyName, AppName);
            var log = new Log(new AppInformation { AppName = "AntiBrowserSpy.Service" }, AbCoreInfo.VersionFormatted, AbLogLevel.Info,
                Path.Combine(dataFolder, "Service_logfile.log"));
            var settingsFile = ApplicationPathHelper.GetApplicationJsonSettingsPath(CompanyName, AppName);
            var settings = (File.Exists(settingsFile) ? AppSettings.Load(settingsFile) : null) ?? new AppSettings(settingsFile);
            var browserFactory = new BrowserFactory(log,
                new BrowserStorageService(log, new StorageEndpoint<BrowserStorage>(log, dataFolder, "browserstorage.json")),
                new RecommendationService(log, new StorageEndpoint<RecommendationStorage>(log, dataFolder, "recommendations.json")),
                settings);

            // The modes mirror the main program's: it sends on ".Send" and receives on ".Receive".
            var icService = new ICService(log, new List<ICPipeConfiguration>
            {
                new ICPipeConfiguration(ICServiceMode.Server, "AntiBrowserSpy.Service.Send", "PIPE_EXCHANGE_KEY_PLACEHOLDER"),
                new ICPipeConfiguration(ICServiceMode.Client, "AntiBrowserSpy.Service.Receive", "PIPE_EXCHANGE_KEY_PLACEHOLDER")
            });
            // The pipe server calls these on its own thread; answering runs apart so it listens again at once.
            icService.AnonymizeBrowserReceived += browserType => Task.Run(() => Answer(log, browserFactory, icService, browserType, BrowserAction.Anonymize));
            icService.DeanonymizeBrowserReceived += browserType => Task.Run(() => Answer(log, browserFactory, icService, browserType, BrowserAction.Deanonymize));
            icService.Start();

            using var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            Console.WriteLine("AntiBrowserSpy.Service is running; Ctrl+C stops it.");
            stop.Wait();
            icService.Stop();
        }

        /// <summary>
        /// It runs in the user's own session, so it takes the IAnonymize overload for the current
        /// user (its registry and shortcuts); a browser that can't be built or changed answers false.
        /// </summary>
        private static async Task Answer(IAbLog log, IBrowserFactory browserFactory, ICService icService, string browserTypeString, BrowserAction browserAction)
        {
            if (!Enum.TryParse<BrowserType>(browserTypeString, out var browserType))
            {
                log.Warn($"Unknown browser type '{browserTypeString}'");
                return;
            }

            bool result;
            try
            {
                result = browserFactory.CreateBrowser(browserType) is IAnonymize browser
                         && browser.SetUserAgentAnonymized(browserAction == BrowserAction.Anonymize);
            }
            catch (Exception e)
            {
                log.Error($"Error while {browserAction} of {browserType}", e);
                result = false;
            }

            log.Info($"{browserAction} of {browserType}: {result}");
            await icService.SendBrowserActionResult(browserType, browserAction, result);
        }
    }
}
