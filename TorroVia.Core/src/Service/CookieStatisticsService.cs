using System;
using System.Collections.Generic;
using System.Linq;
using AbLog.Commons.Interfaces;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Storage;

namespace TorroVia.Core.Service
{
    /// <summary>
    /// Counts deleted cookies. Before a cookie clean-up the hosts it will delete are fetched from
    /// the browsers' databases and stored under today's date; the counts come from that store.
    /// A browserType of null stands for every browser.
    /// </summary>
    public class CookieStatisticsService
    {
        private readonly IAbLog _log;
        private readonly StorageEndpoint<CookieStatisticsStorage> _storageEndpoint;
        private readonly List<ICookieStatisticsProvider> _providers = new List<ICookieStatisticsProvider>();

        public CookieStatisticsService(IAbLog log, StorageEndpoint<CookieStatisticsStorage> storageEndpoint)
        {
            _log = log;
            _storageEndpoint = storageEndpoint;
        }

        public void AddCookieStatisticsProvider(ICookieStatisticsProvider cookieStatisticsProvider)
        {
            lock (_providers)
            {
                if (!_providers.Contains(cookieStatisticsProvider))
                {
                    _providers.Add(cookieStatisticsProvider);
                }
            }
        }

        /// <summary>
        /// The hosts of the cookies the next clean-up of the browser(s) deletes.
        /// </summary>
        public IEnumerable<string> FetchCookieDataFromDatabase(BrowserType? browserType = null)
        {
            return GetProviders(browserType).SelectMany(p => GetToBeDeletedCookies(p.Provider)).ToList();
        }

        /// <summary>
        /// Stores the hosts FetchCookieDataFromDatabase gives under today's date.
        /// </summary>
        public void PullCookieDataFromDatabase(BrowserType? browserType = null)
        {
            var storage = _storageEndpoint.Read();
            var today = DateTime.Now.Date.Ticks.ToString();
            foreach (var (type, provider) in GetProviders(browserType))
            {
                if (!storage.DeletedCookieHosts.TryGetValue(type, out var days))
                {
                    storage.DeletedCookieHosts[type] = days = new Dictionary<string, List<string>>();
                }

                if (!days.TryGetValue(today, out var hosts))
                {
                    days[today] = hosts = new List<string>();
                }

                hosts.AddRange(GetToBeDeletedCookies(provider));
            }

            _storageEndpoint.Write(storage);
        }

        /// <summary>
        /// Deleted cookies per host; todayOnly counts only those of today.
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> GetCookieDeletionCountByDomain(BrowserType? browserType, bool todayOnly)
        {
            return OrganizeDeletionCountByDomain(GetStoredDays(browserType, todayOnly).SelectMany(day => day.Value));
        }

        /// <summary>
        /// Deleted cookies per day, keyed by the tick count of local midnight; todayOnly gives
        /// today alone.
        /// </summary>
        public Dictionary<string, int> GetCookieDeletionCountByDate(BrowserType? browserType, bool todayOnly)
        {
            return GetStoredDays(browserType, todayOnly)
                .GroupBy(day => day.Key)
                .ToDictionary(group => group.Key, group => group.Sum(day => day.Value.Count));
        }

        /// <summary>
        /// How often each host occurs, without the leading dot of domain cookies.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, int>> OrganizeDeletionCountByDomain(IEnumerable<string> hosts)
        {
            return hosts.Where(host => !string.IsNullOrWhiteSpace(host))
                .GroupBy(host => host.TrimStart('.'))
                .Select(group => new KeyValuePair<string, int>(group.Key, group.Count()))
                .ToList();
        }

        private IEnumerable<KeyValuePair<string, List<string>>> GetStoredDays(BrowserType? browserType, bool todayOnly)
        {
            var today = DateTime.Now.Date.Ticks.ToString();
            return _storageEndpoint.Read().DeletedCookieHosts
                .Where(browser => browserType == null || browser.Key == browserType)
                .SelectMany(browser => browser.Value)
                .Where(day => !todayOnly || day.Key == today)
                .ToList();
        }

        private List<(BrowserType Type, ICookieStatisticsProvider Provider)> GetProviders(BrowserType? browserType)
        {
            lock (_providers)
            {
                return _providers.OfType<IBrowser>()
                    .Where(browser => browserType == null || browser.BrowserType == browserType)
                    .Select(browser => (browser.BrowserType, (ICookieStatisticsProvider)browser))
                    .ToList();
            }
        }

        private IEnumerable<string> GetToBeDeletedCookies(ICookieStatisticsProvider provider)
        {
            try
            {
                return provider.GetToBeDeletedCookies() ?? Enumerable.Empty<string>();
            }
            catch (Exception e)
            {
                _log?.Error("Could not read the cookies to be deleted", e);
                return Enumerable.Empty<string>();
            }
        }
    }
}
