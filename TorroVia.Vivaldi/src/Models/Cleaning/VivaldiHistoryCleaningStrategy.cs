/*
 * Clears Vivaldi history by combining three sub-strategies, registered in a fixed order: whole
 * folders, session files matched by wildcard, then rows in SQLite-style tables. The shared
 * browser, data type and log are passed into each one.
 */
using TorroVia.Chromium.Models;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;

namespace TorroVia.Vivaldi.Models.Cleaning;

public class VivaldiHistoryCleaningStrategy : MultiCleaningStrategy
{
    private static readonly FolderStrategy[] _folderStrategies =
    [
        new("JumpListIconsMostVisited"),
        new("JumpListIconsRecentClosed"),
        new("Sessions_Encrypted"),
        new("VivaldiThumbnails")
    ];
    /// <summary>
    /// Only files matching Session_* and Tabs_* inside Sessions are targeted, so the Sessions
    /// folder itself is left in place.
    /// </summary>
    private static readonly string[] _files = [
        "Sessions\\Session_*",
        "Sessions\\Tabs_*"
    ];
    /// <summary>
    /// Each entry pairs a database file name with one table: six tables in History and one in
    /// Network Action Predictor.
    /// </summary>
    private static readonly CleaningTable[] _cleaningTables =
    [
        new("History", "urls"),
        new("History", "visits"),
        new("History", "visit_source"),
        new("History", "segments"),
        new("History", "segment_usage"),
        new("History", "keyword_search_terms"),
        new("Network Action Predictor", "network_action_predictor"),
    ];

    public VivaldiHistoryCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log)
        : base(browser, CleaningDataType.History, log)
    {
    }

    protected override void InitCleaningStrategies(List<ICleaningStrategy> cleaningStrategies)
    {
        cleaningStrategies.Add(new FolderCleaningStrategy(_browser, CleaningDataType, _folderStrategies, _log));
        cleaningStrategies.Add(new FileCleaningStrategy(_browser, CleaningDataType, _files, _log));
        cleaningStrategies.Add(new TableCleaningStrategy(_browser, CleaningDataType, _cleaningTables, _log));
    }
}
