using System;
using System.Collections.Generic;
using System.IO;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Cleaning
{
    /// <summary>
    /// Cache cleanup: log files and the session store file, folders under the profile, and cache
    /// folders under the matching local app data profile path.
    /// </summary>
    public class GeckoCacheCleaningStrategy : MultiCleaningStrategy
    {
        #region Fields

        // ReSharper disable once InconsistentNaming
        private static readonly String[] _files = {
            "sessionstore.jsonlz4",
            "*.log"
        };

        private static readonly FolderStrategy[] _folders = {
            new FolderStrategy( "minidumps", FolderStrategyType.Delete ),
            new FolderStrategy( "minidbookmarkbackupsumps", FolderStrategyType.Delete ),
            new FolderStrategy( "cache", FolderStrategyType.Delete )
        };

        /// <summary>
        /// These live in the local counterpart of each profile, found by swapping "Roaming" for
        /// "Local" in the profile path.
        /// </summary>
        private static readonly FolderStrategy[] _localAppDataFolders = {
            new FolderStrategy( "cache2", FolderStrategyType.Delete ),
            new FolderStrategy( "jumpListCache", FolderStrategyType.Delete )
        }; // profile local app data folder  <user>\AppData\Local\Mozilla\Firefox\Profiles\

        #endregion

        public
            GeckoCacheCleaningStrategy(
                GeckoBrowserBase browser,
                ICytaLin log )
            : base( browser, CleaningDataType.Cache, log ) {}

        public override IEnumerable<String> GetToBeDeletedEntries( String columnName ) { throw new NotImplementedException(); }

        protected override void InitCleaningStrategies( List<ICleaningStrategy> cleaningStrategies ) {
            cleaningStrategies.Add( new FileCleaningStrategy( _browser, CleaningDataType, _files, _log ) );
            cleaningStrategies.Add( new FolderCleaningStrategy( _browser, CleaningDataType, _folders, _log ) );
        }

        /// <summary>
        /// Short-circuits: if the base cleanup reports failure, the local app data folders are not
        /// touched.
        /// </summary>
        protected override Boolean DoCleanUp() => base.DoCleanUp() && CleanUpLocalAppDataFolders();

        protected override Boolean IsAllCleaned() => base.IsAllCleaned() && AreLocalAppDataFoldersCleaned();

        /// <summary>
        /// Returns false at the first local folder that is not clean, across all profiles.
        /// </summary>
        private Boolean AreLocalAppDataFoldersCleaned() {
            var result = true;

            foreach ( var profile in _browser.GetProfiles() ) {
                foreach ( var folder in _localAppDataFolders ) {
                    // Replace swaps every "Roaming" in the path, not only the AppData segment; a
                    // profile path without it is checked in place.
                    if ( !FolderCleaningStrategy.IsFolderClean( Path.Combine( profile.FullPath.Replace( "Roaming", "Local" ), folder.FolderName ), folder.FolderStrategyType ) )
                        return false;
                }
            }

            return result;
        }

        /// <summary>
        /// Always returns true; the outcome of each ClearFolder call is not collected.
        /// </summary>
        private Boolean CleanUpLocalAppDataFolders() {
            var result = true;

            foreach ( var profile in _browser.GetProfiles() ) {
                foreach ( var folder in _localAppDataFolders ) {
                    // clear local data folder
                    FolderCleaningStrategy.ClearFolder( Path.Combine( profile.FullPath.Replace( "Roaming", "Local" ), folder.FolderName ), folder.FolderStrategyType, _log );
                }
            }

            return result;
        }
    }
}
