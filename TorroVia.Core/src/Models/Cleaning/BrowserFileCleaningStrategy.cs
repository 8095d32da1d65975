using System.Collections.Generic;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// Deletes files under the browser's user data folder instead of under each profile.
    /// </summary>
    public class BrowserFileCleaningStrategy : FileCleaningStrategy
    {
        private readonly string _basePath;

        public BrowserFileCleaningStrategy(IBrowser browser, CleaningDataType cleaningDataType, string[] files, string basePath, ICytaLin log)
            : base(browser, cleaningDataType, files, log)
        {
            _basePath = basePath;
        }

        protected override IEnumerable<string> GetBasePaths() => _basePath == null ? new string[0] : new[] { _basePath };
    }
}
