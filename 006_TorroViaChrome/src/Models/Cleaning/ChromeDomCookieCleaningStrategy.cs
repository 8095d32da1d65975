using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Cleaning
{
    internal class ChromeDomCookieCleaningStrategy : FolderCleaningStrategy
    {
        /// <summary>
        /// Clearing "Local Storage" removes site storage; the folder itself is kept.
        /// </summary>
        private static readonly FolderStrategy[] _folders =
        {
            new FolderStrategy("Local Storage", FolderStrategyType.DeleteContent)
        };

        public ChromeDomCookieCleaningStrategy(ChromeBrowser browser, ICytaLin log) : base(browser,
            CleaningDataType.DomCookies, _folders, log)
        {
        }
    }
}
