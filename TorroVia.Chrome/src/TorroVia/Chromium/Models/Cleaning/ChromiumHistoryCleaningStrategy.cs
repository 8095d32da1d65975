using System.Collections.Generic;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Cleaning
{
    public class ChromiumHistoryCleaningStrategy : MultiCleaningStrategy
    {
        /// <summary>
        /// Only the folder contents are deleted, so the jump list folders themselves stay in place.
        /// </summary>
        private static readonly FolderStrategy[] _folderStrategies =
        {
            new FolderStrategy("JumpListIconsMostVisited", FolderStrategyType.DeleteContent),
            new FolderStrategy("JumpListIconsRecentClosed", FolderStrategyType.DeleteContent)
        };

        /// <summary>
        /// Each entry pairs a database file in the profile with one table in it; all five tables
        /// live in the same "History" file.
        /// </summary>
        private static readonly CleaningTable[] _cleaningTables =
        {
            new CleaningTable("History", "urls"),
            new CleaningTable("History", "visits"),
            new CleaningTable("History", "visit_source"),
            new CleaningTable("History", "segments"),
            new CleaningTable("History", "segment_usage")
        };

        public ChromiumHistoryCleaningStrategy(IBrowser browser, ICytaLin log) : base(browser,
            CleaningDataType.History, log)
        {
        }

        /// <summary>
        /// Folders are cleaned before tables because the strategies run in the order they are added
        /// to the list.
        /// </summary>
        protected override void InitCleaningStrategies(List<ICleaningStrategy> cleaningStrategies)
        {
            cleaningStrategies.Add(new FolderCleaningStrategy(_browser, CleaningDataType, _folderStrategies, _log));
            cleaningStrategies.Add(new TableCleaningStrategy(_browser, CleaningDataType, _cleaningTables, _log));
        }
    }
}
