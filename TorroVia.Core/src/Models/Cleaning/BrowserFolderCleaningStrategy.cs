using System.Collections.Generic;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// Deletes or empties folders under the browser's user data folder instead of under each
    /// profile.
    /// </summary>
    public class BrowserFolderCleaningStrategy : FolderCleaningStrategy
    {
        private readonly string _basePath;

        public BrowserFolderCleaningStrategy(IBrowser browser, CleaningDataType cleaningDataType, FolderStrategy[] folders, string basePath, ICytaLin log)
            : base(browser, cleaningDataType, folders, log)
        {
            _basePath = basePath;
        }

        protected override IEnumerable<string> GetBasePaths() => _basePath == null ? new string[0] : new[] { _basePath };
    }
}
