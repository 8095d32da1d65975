using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Cleaning
{
    /// <summary>
    /// Deletes logins.json and its backup, then the key4.db file, and checks key4.db metaData for
    /// leftovers.
    /// </summary>
    public class GeckoPasswordCleaningStrategy : MultiCleaningStrategy
    {
        #region Fields

        // ReSharper disable once InconsistentNaming
        private static readonly string[] _files = {
            "logins.json",
            "logins-backup.json"
        };

        private static readonly CleaningTable[] _tableFiles = {new CleaningTable("key4.db", "metaData")};

        #endregion

        public GeckoPasswordCleaningStrategy( GeckoBrowserBase browser,
                                              ICytaLin           log )
            : base( browser, CleaningDataType.Passwords, log ) {}

        public override IEnumerable<String> GetToBeDeletedEntries( String columnName ) { throw new NotImplementedException(); }

        protected override void InitCleaningStrategies( List<ICleaningStrategy> cleaningStrategies ) => cleaningStrategies.Add( new FileCleaningStrategy( _browser, CleaningDataType, _files, _log ) );

        /// <summary>
        /// key4.db is deleted only when the base file cleanup reports success.
        /// </summary>
        protected override Boolean DoCleanUp() => base.DoCleanUp() && CleanKey4DB();

        protected override Boolean IsAllCleaned() => base.IsAllCleaned() && IsKey4DBEmpty();

        /// <summary>
        /// Always returns true; deletion failures are only seen through the log.
        /// </summary>
        private Boolean CleanKey4DB() {
            var result = true;

            foreach ( var profile in _browser.GetProfiles() ) {
                FileCleaningStrategy.CleanupFilesFromBasePath( profile.FullPath, _tableFiles.Select( x => x.DatabaseName ).ToArray(), _log );
            }

            return result;
        }

        /// <summary>
        /// A missing key4.db counts as empty; an existing one fails when metaData holds any id
        /// other than "password".
        /// </summary>
        private Boolean IsKey4DBEmpty() {
            var result = true;

            foreach ( var profile in _browser.GetProfiles() ) {
                foreach ( var cleaningTable in _tableFiles ) {
                    var databasePath = Path.Combine( profile.FullPath, cleaningTable.DatabaseName );

                    if ( File.Exists( databasePath ) ) {
                        var query = $"SELECT id FROM {cleaningTable.TableName} WHERE id != \"password\"";

                        if ( SqlHelper.QueryHasRecords( databasePath, query, _log ) )
                            return false;
                    }
                }
            }

            return result;
        }
    }
}
