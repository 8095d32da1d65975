/*
 * Removes saved logins in two ways. A registered file strategy deletes logins.json and
 * logins-backup.json, and this class also deletes key4.db from each profile folder. Cleanup runs
 * the key4.db deletion only when the base returns true. The clean check queries rather than
 * testing for files: key4.db counts as clean when it is absent or when its metaData table has no
 * row whose id is other than "password".
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helper;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TorroVia.Firefox.Models.Cleaning
{
    internal class FirefoxPasswordCleaningStrategy : MultiCleaningStrategy
    {
        public FirefoxPasswordCleaningStrategy(IBrowser browser, ICytaLin log)
            : base(browser, CleaningDataType.Passwords, log)
        {
        }

        private static readonly string[] _files = { "logins.json", "logins-backup.json" };
        private static readonly CleaningTable[] _tableFiles = { new CleaningTable("key4.db", "metaData") };

        protected override void InitCleaningStrategies(List<ICleaningStrategy> cleaningStrategies)
        {
            cleaningStrategies.Add(new FileCleaningStrategy(_browser, CleaningDataType, _files, _log));
        }

        #region  Cleanup Logic

        protected override bool DoCleanUp()
        {
            return base.DoCleanUp() && CleanKey4DB();
        }

        protected override bool IsAllCleaned()
        {
            return base.IsAllCleaned() && IsKey4DBEmpty();
        }

        private bool CleanKey4DB()
        {
            var result = true;

            foreach (var profile in _browser.GetProfiles())
            {
                // Only the database file names are used here; the table names matter only for the
                // emptiness query.
                var tableFiles = _tableFiles.Select(x => x.DatabaseName).ToArray();

                // The whole key4.db file is handed to CleanupFilesFromBasePath relative to the
                // profile folder, not just its table rows.
                FileCleaningStrategy.CleanupFilesFromBasePath(profile.FullPath, tableFiles, _log);
            }

            return result;
        }

        private bool IsKey4DBEmpty()
        {
            var result = true;

            foreach (var profile in _browser.GetProfiles())
            {
                foreach (var cleaningTable in _tableFiles)
                {
                    var dbPath = Path.Combine(profile.FullPath, cleaningTable.DatabaseName);

                    // A missing database is skipped, so when no profile has key4.db the result is
                    // true.
                    if (!File.Exists(dbPath))
                    {
                        continue;
                    }

                    var query = "SELECT id FROM " + cleaningTable.TableName + " WHERE id != \"password\"";

                    // Returns for the first profile that has key4.db; profiles after it are not
                    // queried.
                    return !SqlHelper.QueryHasRecords(dbPath, query, _log);
                }
            }

            return result;
        }

        #endregion
    }
}
