using System;
using System.IO;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Cleaning
{
    public class ChromiumCookieCleaningStrategy : TableCleaningStrategy
    {
        /// <summary>
        /// A single table, "cookies", in the profile file of the same name, which newer versions
        /// keep in the Network folder. The rows of the protected cookie domains stay.
        /// </summary>
        private static CleaningTable[] GetProfileCookieTables(IAppSettings appSettings)
        {
            Func<string> whereClause = () => CookieHelper.BuildWhereClauseFromExcludedDomains(appSettings?.ProtectedCookieDomains?.Split(','), "host_key");
            return new[]
            {
                new CleaningTable("Cookies", "cookies", whereClause),
                new CleaningTable(Path.Combine("Network", "Cookies"), "cookies", whereClause)
            };
        }

        public ChromiumCookieCleaningStrategy(IBrowser browser, ICytaLin log, IAppSettings appSettings) : base(browser,
            CleaningDataType.Cookies, GetProfileCookieTables(appSettings), log)
        {
        }
    }
}
