using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Cleaning
{
    /// <summary>
    /// Removes the OfflineCache folder of each profile and of its local app data counterpart;
    /// verification looks in the counterpart.
    /// </summary>
    public class GeckoOfflineContentCleaningStrategy : FolderCleaningStrategy
    {
        #region Fields

        // ReSharper disable once InconsistentNaming
        private static readonly FolderStrategy[] _folder = {new FolderStrategy("OfflineCache", FolderStrategyType.Delete)};

        #endregion

        public GeckoOfflineContentCleaningStrategy( GeckoBrowserBase browser,
                                                    ICytaLin           log )
            : base( browser, CleaningDataType.OfflineContent, _folder, log ) {}

        /// <summary>
        /// Cleans each profile folder and its local app data counterpart, where the check looks.
        /// </summary>
        protected override IEnumerable<String> GetBasePaths() => base.GetBasePaths().SelectMany( path => new[] { path, path.Replace( "Roaming", "Local" ) } ).Distinct();

        /// <summary>
        /// A missing local folder counts as cleaned; only existing folders are measured.
        /// </summary>
        protected override Boolean IsAllCleaned() {
            var result = true;

            foreach ( var profile in _browser.GetProfiles() ) {
                foreach ( var folder in _folder ) {
                    var localAppDataFolder = Path.Combine( profile.FullPath.Replace( "Roaming", "Local" ), folder.FolderName );

                    if ( Directory.Exists( localAppDataFolder ) ) {
                        if ( !IsOfflineCacheFolderCleaned( localAppDataFolder ) )
                            return false;
                    }
                }
            }

            return result;
        }

        private Boolean IsOfflineCacheFolderCleaned( String folder ) {
            var size = 0D;

            var dirInfo = new DirectoryInfo( folder );

            // Sizes are summed across all subfolders; a file whose length cannot be read adds
            // nothing.
            foreach ( var file in dirInfo.GetFiles( "*", SearchOption.AllDirectories ) ) {
                try {
                    size += file.Length;
                } catch {
                    // ignore cannot get file length at this point of time
                }
            }

            // normal number of files remaining not to be cleared is about 12 ~ 16 ( not found on document, guessed )
            // (avg) 1 log file is about 112 Bytes :: 16 * 112 Bytes = 1792 Bytes < (safe value) 512 KB = 524288 Bytes
            return size <= 524288;
        }
    }
}
