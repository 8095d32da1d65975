using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// Deletes files in every profile folder; a name may hold wildcards and a sub folder, e.g.
    /// "*.log" or "Sessions\Session_*".
    /// </summary>
    public class FileCleaningStrategy : CleaningStrategyBase
    {
        private readonly string[] _files;

        public FileCleaningStrategy(IBrowser browser, CleaningDataType cleaningDataType, string[] files, ICytaLin log) : base(browser, cleaningDataType, log)
        {
            _files = files;
        }

        protected virtual IEnumerable<string> GetBasePaths() => _browser.GetProfiles().Select(p => p.FullPath);

        protected override bool DoCleanUp()
        {
            var result = true;
            foreach (var basePath in GetBasePaths())
            {
                result &= CleanupFilesFromBasePath(basePath, _files, _log);
            }

            return result;
        }

        protected override bool IsAllCleaned() => !GetBasePaths().Any(basePath => FileHelper.GetMatchingFiles(basePath, _files).Any());

        /// <summary>
        /// Deletes the matching files; a file that cannot be deleted is logged and makes the result
        /// false, the others are still deleted.
        /// </summary>
        public static bool CleanupFilesFromBasePath(string basePath, string[] files, ICytaLin log)
        {
            var result = true;
            foreach (var file in FileHelper.GetMatchingFiles(basePath, files))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    log?.Error($"Could not delete {file}", e);
                    result = false;
                }
            }

            return result;
        }
    }
}
