using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Cleaning
{
    internal class ChromeCookieCleaningStrategy : TableCleaningStrategy
    {
        /// <summary>
        /// A single table, "cookies", in the profile file of the same name.
        /// </summary>
        private static readonly CleaningTable[] _profileCookieTables =
        {
            new CleaningTable("Cookies", "cookies")
        };

        public ChromeCookieCleaningStrategy(IBrowser browser, ICytaLin log) : base(browser,
            CleaningDataType.Cookies, _profileCookieTables, log)
        {
        }
    }
}
