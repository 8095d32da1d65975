/*
 * Clears browsing history by registering three strategies with the MultiCleaningStrategy base. A
 * file strategy handles content-prefs.sqlite, a folder strategy handles sessionstore-backups with
 * KeepFolder, and SQL commands run against each profile's places.sqlite. The SQL list is built per
 * profile by InitSqlCommands, which is passed as a delegate.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace TorroVia.Firefox.Models.Cleaning
{
    internal class FirefoxHistoryCleaningStrategy : MultiCleaningStrategy
    {
        /// <summary>
        /// These are instance fields, unlike the static arrays elsewhere. C# runs instance
        /// initializers before the base constructor, so they are already set whenever
        /// InitCleaningStrategies is called.
        /// </summary>
        private readonly string[] _files = { "content-prefs.sqlite" };
        private readonly FolderStrategy[] _folders = { new FolderStrategy("sessionstore-backups", FolderStrategyType.KeepFolder) };

        public FirefoxHistoryCleaningStrategy(IBrowser browser, ICytaLin log)
            : base(browser, CleaningDataType.History, log)
        {
        }

        protected override void InitCleaningStrategies(List<ICleaningStrategy> cleaningStrategies)
        {
            cleaningStrategies.Add(new FileCleaningStrategy(_browser, CleaningDataType, _files, _log));

            cleaningStrategies.Add(new FolderCleaningStrategy(_browser, CleaningDataType, _folders, _log));

            cleaningStrategies.Add(new SqlCommandCleaningStrategy(_browser, CleaningDataType, InitSqlCommands, _log));
        }

        private static void InitSqlCommands(List<CleaningCommand> cleaningCommands, IBrowser browser)
        {
            foreach (var profile in browser.GetProfiles())
            {
                var path = Path.Combine(profile.FullPath, "places.sqlite");

                // Annotations of visited places go first, because this subquery reads
                // moz_historyvisits, which the next command empties.
                cleaningCommands.Add(new CleaningCommand(path,
                    "DELETE FROM moz_annos WHERE place_id IN ( SELECT place_id FROM moz_historyvisits );",
                    "Select place_id FROM moz_annos WHERE place_id IN ( SELECT place_id FROM moz_historyvisits );"));

                // Deletes every visit row with no filter. Rows in moz_places itself are left.
                cleaningCommands.Add(new CleaningCommand(path,
                    "DELETE FROM moz_historyvisits",
                    "SELECT place_id FROM moz_historyvisits"));
            }
        }
    }
}
