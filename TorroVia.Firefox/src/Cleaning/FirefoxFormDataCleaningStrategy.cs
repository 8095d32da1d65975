/*
 * Removes form history by giving FileCleaningStrategy the file names formhistory.sqlite and
 * formhistory.dat under CleaningDataType.FormData.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Cleaning
{
    internal class FirefoxFormDataCleaningStrategy : FileCleaningStrategy
    {
        public FirefoxFormDataCleaningStrategy(IBrowser browser, ICytaLin log)
            : base(browser, CleaningDataType.FormData, _files, log)
        {
        }

        /// <summary>
        /// Static, so it is set before the constructor's base call reads it, even though it is
        /// declared below.
        /// </summary>
        private static readonly string[] _files = new[] { "formhistory.sqlite", "formhistory.dat" };
    }
}
