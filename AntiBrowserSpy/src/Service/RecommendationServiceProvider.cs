/*
 * Lazily creates and caches a single recommendation service whose data lives in
 * recommendations.json under the application's local app-data folder. Every later call returns
 * that same instance. The folder is resolved from App.AppInformation at the first request, not at
 * construction.
 */
using TorroVia.Core.Endpoint;
using TorroVia.Core.Models.Storage;
using TorroVia.Core.Service;
using AlbeLix.Helper;
using AbLog.Commons.Interfaces;

namespace AntiBrowserSpy.Service
{
    public class RecommendationServiceProvider
    {
        private RecommendationService _recommendationService;
        private readonly IAbLog _log;

        public RecommendationServiceProvider(IAbLog log)
        {
            this._log = log;
        }

        public RecommendationService GetRecommendationService()
        {
            if (this._recommendationService == null)
            {
                this._recommendationService = new RecommendationService(this._log,
                    new StorageEndpoint<RecommendationStorage>(this._log, ApplicationPathHelper.GetApplicationLocalAppDataPath(App.AppInformation),
                        "recommendations.json"));
            }
            return this._recommendationService;
        }
    }
}
