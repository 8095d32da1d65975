/*
 * Cleans cache data in two areas. File and folder strategies are registered with the
 * MultiCleaningStrategy base, and this class adds its own pass over folders under a local
 * counterpart of each profile path. DoCleanUp and IsAllCleaned both run the base work first and
 * the local pass second, joined with a short-circuit &&, so the local pass is skipped when the
 * base reports false. The local path is made by replacing "Roaming" with "Local" in the profile
 * path.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace TorroVia.Firefox.Models.Cleaning
{
    internal class FirefoxCacheCleaningStrategy : MultiCleaningStrategy
    {
        private static readonly string[] _files = { "sessionstore.jsonlz4", "*.log" };

        private static readonly FolderStrategy[] _folders = {
            new FolderStrategy("minidumps", FolderStrategyType.KeepFolder),
            new FolderStrategy("minidbookmarkbackupsumps", FolderStrategyType.KeepFolder),
            new FolderStrategy("cache", FolderStrategyType.KeepFolder)
        };

        /// <summary>
        /// These folders are resolved only by the methods below, never by the registered
        /// strategies, and their FolderStrategyType is passed straight to the static
        /// FolderCleaningStrategy helpers.
        /// </summary>
        private static readonly FolderStrategy[] _localAppDataFolders = {
            new FolderStrategy("cache2", FolderStrategyType.KeepFolder),
            new FolderStrategy("jumpListCache", FolderStrategyType.KeepFolder)
        };
        public FirefoxCacheCleaningStrategy(IBrowser browser, ICytaLin log)
            : base(browser, CleaningDataType.Cache, log)
        {
        }

        /// <summary>
        /// The MultiCleaningStrategy base consumes this list; only the file and folder strategies
        /// go into it, and the local folders are handled by the overrides below.
        /// </summary>
        protected override void InitCleaningStrategies(List<ICleaningStrategy> cleaningStrategies)
        {
            cleaningStrategies.Add(new FileCleaningStrategy(_browser, CleaningDataType, _files, _log));

            cleaningStrategies.Add(new FolderCleaningStrategy(_browser, CleaningDataType, _folders, _log));
        }

        #region  Cleanup Logic

        protected override bool DoCleanUp()
        {
            return base.DoCleanUp() && CleanUpLocalAppDataFolders();
        }

        protected override bool IsAllCleaned()
        {
            return base.IsAllCleaned() && AreLocalAppDataFoldersCleaned();
        }

        private bool AreLocalAppDataFoldersCleaned()
        {
            var result = true;

            foreach (var profile in _browser.GetProfiles())
            {
                foreach (var folder in _localAppDataFolders)
                {
                    // Example: a profile path ending in Roaming\Mozilla\Firefox\Profiles\p gives
                    // Local\Mozilla\Firefox\Profiles\p\cache2. Replace changes every "Roaming" in
                    // the path, not just one segment.
                    var fullPath = Path.Combine(profile.FullPath.Replace("Roaming", "Local"), folder.FolderName);

                    // Stops at the first folder that is not clean, so later folders and profiles
                    // are not checked.
                    if (!FolderCleaningStrategy.IsFolderClean(fullPath, folder.FolderStrategyType))
                    {
                        return false;
                    }
                }
            }

            return result;
        }

        private bool CleanUpLocalAppDataFolders()
        {
            var result = true;

            foreach (var profile in _browser.GetProfiles())
            {
                foreach (var folder in _localAppDataFolders)
                {
                    var fullPath = Path.Combine(profile.FullPath.Replace("Roaming", "Local"), folder.FolderName);

                    // No value from ClearFolder reaches the return value. Whether the folders
                    // really ended up clean is checked separately, through IsAllCleaned.
                    FolderCleaningStrategy.ClearFolder(fullPath, folder.FolderStrategyType, _log);
                }
            }

            return result;
        }

        #endregion
    }
}
