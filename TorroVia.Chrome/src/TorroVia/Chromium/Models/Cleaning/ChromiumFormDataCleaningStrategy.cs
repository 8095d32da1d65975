using TorroVia.Core.Enums;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Cleaning
{
    public class ChromiumFormDataCleaningStrategy : TableCleaningStrategy
    {
        /// <summary>
        /// All six autofill tables are in the "Web Data" file, so one table strategy covers
        /// addresses, names, phones and free-form entries.
        /// </summary>
        private static readonly CleaningTable[] _cleaningTables =
        {
            new CleaningTable("Web Data", "autofill_profile_emails"),
            new CleaningTable("Web Data", "autofill_profile_names"),
            new CleaningTable("Web Data", "autofill_profile_phones"),
            new CleaningTable("Web Data", "autofill_profiles"),
            new CleaningTable("Web Data", "autofill_profiles_trash"),
            new CleaningTable("Web Data", "autofill")
        };

        public ChromiumFormDataCleaningStrategy(ChromiumBrowserBase browser, CytaLin.Commons.Interfaces.ICytaLin log) : base(
            browser, CleaningDataType.FormData, _cleaningTables, log)
        {
        }
    }
}
