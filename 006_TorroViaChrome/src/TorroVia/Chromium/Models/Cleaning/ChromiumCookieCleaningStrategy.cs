using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Cleaning
{
    public class ChromiumCookieCleaningStrategy : TableCleaningStrategy
    {
        /// <summary>
        /// A single table, "cookies", in the profile file of the same name.
        /// </summary>
        private static readonly CleaningTable[] _profileCookieTables =
        {
            new CleaningTable("Cookies", "cookies")
        };

        public ChromiumCookieCleaningStrategy(IBrowser browser, ICytaLin log, IAppSettings appSettings) : base(browser,
            CleaningDataType.Cookies, _profileCookieTables, log)
        {
        }
    }
}
