/*
 * Clears DOM storage by handing TableCleaningStrategy one database and table pair, the
 * webappsstore2 table in webappsstore.sqlite, under CleaningDataType.DomCookies.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Cleaning
{
    internal class FirefoxDomCookiesCleaningStrategy : TableCleaningStrategy
    {
        private static readonly CleaningTable[] _cleaningTables = { new CleaningTable("webappsstore.sqlite", "webappsstore2") };

        public FirefoxDomCookiesCleaningStrategy(IBrowser browser, ICytaLin log)
            : base(browser, CleaningDataType.DomCookies, _cleaningTables, log)
        {
        }
    }
}
