/*
 * Maps a BrowserType value to a new browser model object, and passes the same logger, storage
 * service, recommendation service and settings to each model's constructor. The instance method
 * forwards the dependencies it stored at construction to the static overload, so both paths build
 * the same objects. A value with no matching case logs a warning and returns null instead of
 * throwing.
 */
using System.Diagnostics.CodeAnalysis;
using AbLog.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;
using TorroVia.Chrome.Models;
using TorroVia.Firefox.Models;
using TorroVia.Edge.Models;
using TorroVia.Opera.Models;
using TorroVia.Brave.Models;
using TorroVia.TOnline.Models;
using TorroVia.Vivaldi.Models;

namespace AntiBrowserSpy.Commons.Helpers
{
    public sealed class BrowserFactory : IBrowserFactory
    {
        private readonly IAbLog _log;
        private readonly BrowserStorageService _storageService;
        private readonly RecommendationService _recommendationService;
        private readonly IAppSettings _appSettings;

        /// <summary>
        /// The recommendation service and settings default to null and are stored as given, so any
        /// null is passed on to whichever browser model is created later.
        /// </summary>
        public BrowserFactory(IAbLog log, BrowserStorageService storageService, RecommendationService recommendationService = null, IAppSettings appSettings = null)
        {
            _log = log;
            _storageService = storageService;
            _recommendationService = recommendationService;
            _appSettings = appSettings;
        }

        public IBrowser? CreateBrowser(BrowserType browserType)
        {
            return CreateBrowser(browserType, _log, _storageService, _recommendationService, _appSettings);
        }

        /// <summary>
        /// Callers that hold no factory instance can use this overload by supplying the
        /// dependencies themselves.
        /// </summary>
        public static IBrowser? CreateBrowser(BrowserType browserType, IAbLog log, BrowserStorageService storageService, RecommendationService recommendationService = null, IAppSettings appSettings = null)
        {
            switch (browserType)
            {
                case BrowserType.Chrome:
                    return new ChromeBrowser(log, storageService, recommendationService, appSettings);
                case BrowserType.Firefox:
                    return new FirefoxBrowser(log, storageService, recommendationService, appSettings);
                case BrowserType.Edge:
                    return new EdgeBrowser(log, storageService, recommendationService, appSettings);
                case BrowserType.Opera:
                    return new OperaBrowser(log, storageService, recommendationService, appSettings);
                case BrowserType.Brave:
                    return new BraveBrowser(log, storageService, recommendationService, appSettings);
                case BrowserType.TOnline:
                    return new TOnlineBrowser(log, storageService, recommendationService, appSettings);
                case BrowserType.Vivaldi:
                    return new VivaldiBrowser(log, storageService, recommendationService, appSettings);
                // A value with no case, such as an integer cast to BrowserType that matches no
                // member, gets a warning (skipped when log is null) and a null result, so callers
                // must check for null.
                default:
                    log?.Warn($"Trying to create unsupported browser object: '{browserType}'");
                    return null;
            }
        }
    }
}
