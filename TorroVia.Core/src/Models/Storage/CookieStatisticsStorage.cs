using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace TorroVia.Core.Models.Storage
{
    /// <summary>
    /// The hosts of deleted cookies per browser and per day; the day key is the tick count of
    /// local midnight as text.
    /// </summary>
    public class CookieStatisticsStorage
    {
        public Dictionary<BrowserType, Dictionary<string, List<string>>> DeletedCookieHosts { get; set; } = new Dictionary<BrowserType, Dictionary<string, List<string>>>();
    }
}
