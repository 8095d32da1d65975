using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// Deletes or empties folders in every profile folder. A missing folder counts as clean.
    /// </summary>
    public class FolderCleaningStrategy : CleaningStrategyBase
    {
        private readonly FolderStrategy[] _folders;

        public FolderCleaningStrategy(IBrowser browser, CleaningDataType cleaningDataType, FolderStrategy[] folders, ICytaLin log) : base(browser, cleaningDataType, log)
        {
            _folders = folders;
        }

        protected virtual IEnumerable<string> GetBasePaths() => _browser.GetProfiles().Select(p => p.FullPath);

        protected override bool DoCleanUp()
        {
            var result = true;
            foreach (var basePath in GetBasePaths())
            {
                foreach (var folder in _folders)
                {
                    result &= ClearFolder(Path.Combine(basePath, folder.FolderName), folder.FolderStrategyType, _log);
                }
            }

            return result;
        }

        protected override bool IsAllCleaned()
        {
            return GetBasePaths().All(basePath => _folders.All(folder => IsFolderClean(Path.Combine(basePath, folder.FolderName), folder.FolderStrategyType)));
        }

        public static bool ClearFolder(string path, FolderStrategyType folderStrategyType, ICytaLin log)
        {
            if (!Directory.Exists(path))
            {
                return true;
            }

            try
            {
                if (folderStrategyType == FolderStrategyType.Delete)
                {
                    Directory.Delete(path, true);
                    return true;
                }

                var result = true;
                foreach (var entry in new DirectoryInfo(path).EnumerateFileSystemInfos())
                {
                    try
                    {
                        if (entry is DirectoryInfo directory) directory.Delete(true);
                        else entry.Delete();
                    }
                    catch (Exception e)
                    {
                        log?.Error($"Could not delete {entry.FullName}", e);
                        result = false;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                log?.Error($"Could not clear folder {path}", e);
                return false;
            }
        }

        public static bool IsFolderClean(string path, FolderStrategyType folderStrategyType)
        {
            if (!Directory.Exists(path))
            {
                return true;
            }

            return folderStrategyType == FolderStrategyType.DeleteContent && !Directory.EnumerateFileSystemEntries(path).Any();
        }
    }
}
