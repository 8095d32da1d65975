using System;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Cleaning
{
    /// <summary>
    /// Clears rows of moz_cookies in cookies.sqlite, sparing hosts listed as protected cookie
    /// domains.
    /// </summary>
    public class GeckoCookiesCleaningStrategy : TableCleaningStrategy
    {
        #region Properties

        /// <summary>
        /// Static, so the most recently constructed instance's settings serve every instance, since
        /// the where-clause delegate is static too.
        /// </summary>
        private static IAppSettings _appSettings;

        #endregion

        private static readonly CleaningTable[] _cleaningTables = {
            new CleaningTable( "cookies.sqlite", "moz_cookies", GetCookieWhereClause )
        };

        public GeckoCookiesCleaningStrategy( GeckoBrowserBase    browser,
                                             ICytaLin              log,
                                             IAppSettings appSettings )
            : base( browser, CleaningDataType.Cookies, _cleaningTables, log ) { _appSettings = appSettings; }

        /// <summary>
        /// With no settings, null is passed as the domain list; a null ProtectedCookieDomains
        /// string with settings present throws.
        /// </summary>
        private static String GetCookieWhereClause() => CookieHelper.BuildWhereClauseFromExcludedDomains( _appSettings?.ProtectedCookieDomains.Split( ',' ), "host" );
    }
}
