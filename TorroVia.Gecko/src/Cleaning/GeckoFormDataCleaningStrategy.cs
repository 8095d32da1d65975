using TorroVia.Core.Enums;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Cleaning
{
    /// <summary>
    /// Deletes the form history files from each profile, covering both the sqlite and dat variants.
    /// </summary>
    public class GeckoFormDataCleaningStrategy : FileCleaningStrategy
    {
        #region Fields

        // ReSharper disable once InconsistentNaming
        private static readonly string[] _files = {
            "formhistory.sqlite",
            "formhistory.dat"
        };

        #endregion

        public GeckoFormDataCleaningStrategy( GeckoBrowserBase browser,
                                              ICytaLin           log )
            : base( browser, CleaningDataType.FormData, _files, log ) {}
    }
}
