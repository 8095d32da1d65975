using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Cleaning
{
    public class ChromiumDomCookieCleaningStrategy : FolderCleaningStrategy
    {
        /// <summary>
        /// Clearing "Local Storage" removes site storage; the folder itself is kept.
        /// </summary>
        private static readonly FolderStrategy[] _folders =
        {
            new FolderStrategy("Local Storage", FolderStrategyType.DeleteContent)
        };

        public ChromiumDomCookieCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser,
            CleaningDataType.DomCookies, _folders, log)
        {
        }
    }
}
