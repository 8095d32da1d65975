using System;
using System.Collections.Generic;
using System.IO;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Cleaning
{
    /// <summary>
    /// History cleanup: content preferences file, session store backups folder, then visit rows in
    /// places.sqlite.
    /// </summary>
    public class GeckoHistoryCleaningStrategy : MultiCleaningStrategy
    {
        #region Fields

        // ReSharper disable once InconsistentNaming
        private readonly String[] _files = {"content-prefs.sqlite"};

        private readonly FolderStrategy[] _folders = {new FolderStrategy("sessionstore-backups", FolderStrategyType.Delete)};

        #endregion

        public
            GeckoHistoryCleaningStrategy(
                GeckoBrowserBase browser,
                ICytaLin log )
            : base( browser, CleaningDataType.History, log ) {}

        public override IEnumerable<String> GetToBeDeletedEntries( String columnName ) { throw new NotImplementedException(); }

        protected override void InitCleaningStrategies( List<ICleaningStrategy> cleaningStrategies ) {
            cleaningStrategies.Add( new FileCleaningStrategy( _browser, CleaningDataType, _files, _log ) );
            cleaningStrategies.Add( new FolderCleaningStrategy( _browser, CleaningDataType, _folders, _log ) );
            // The SQL strategy is added last, after the file and folder strategies.
            cleaningStrategies.Add( new SqlCommandCleaningStrategy( _browser, CleaningDataType, InitSqlCommands, _log ) );
        }

        /// <summary>
        /// Each command pairs a delete with a select that should return no rows once cleaned.
        /// </summary>
        private static void InitSqlCommands( List<CleaningCommand> cleaningCommands,
                                             IBrowser              browser             ) {
            foreach ( var profile in browser.GetProfiles() ) {
                var path = Path.Combine( profile.FullPath, "places.sqlite" );

                // Annotations are deleted first because their subquery reads moz_historyvisits;
                // deleting visits first would leave nothing to match.
                cleaningCommands.Add( new CleaningCommand(
                                         path,
                                         "DELETE FROM moz_annos WHERE place_id IN ( SELECT place_id FROM moz_historyvisits );",
                                         "Select place_id FROM moz_annos WHERE place_id IN ( SELECT place_id FROM moz_historyvisits );"
                                     ) );
                cleaningCommands.Add( new CleaningCommand( path, "DELETE FROM moz_historyvisits", "SELECT place_id FROM moz_historyvisits" ) );
            }
        }
    }
}
