using TorroVia.Core.Enums;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Cleaning
{
    public class ChromiumPasswordCleaningStrategy : TableCleaningStrategy
    {
        /// <summary>
        /// Saved passwords are the rows of the "logins" table in the "Login Data" file.
        /// </summary>
        private static readonly CleaningTable[] _cleaningTables =
        {
            new CleaningTable("Login Data", "logins")
        };

        public ChromiumPasswordCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser, CleaningDataType.Passwords, _cleaningTables, log)
        {
        }
    }
}
