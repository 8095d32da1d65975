using TorroVia.Core.Enums;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Cleaning
{
    /// <summary>
    /// Clears web storage held in the webappsstore2 table of webappsstore.sqlite.
    /// </summary>
    public class GeckoDomCookiesCleaningStrategy : TableCleaningStrategy
    {
        #region Fields

        private static readonly CleaningTable[] _cleaningTables = {
            new CleaningTable( "webappsstore.sqlite", "webappsstore2" )
        };

        #endregion

        public GeckoDomCookiesCleaningStrategy( GeckoBrowserBase browser,
                                                ICytaLin           log )
            : base( browser, CleaningDataType.DomCookies, _cleaningTables, log ) {}
    }
}
