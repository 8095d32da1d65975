/*
 * Removes download records from each profile's places.sqlite. InitSqlCommands is passed to the
 * SqlCommandCleaningStrategy base as a delegate and fills its list with CleaningCommand entries.
 * Each entry pairs a DELETE with a SELECT over the same rows, and all three entries for a profile
 * point at the same database path.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;
using System.Collections.Generic;
using System.IO;

namespace TorroVia.Firefox.Models.Cleaning
{
    internal class FirefoxDownloadlistCleaningStrategy : SqlCommandCleaningStrategy
    {
        public FirefoxDownloadlistCleaningStrategy(IBrowser browser, ICytaLin log)
            : base(browser, CleaningDataType.DownloadList, InitSqlCommands, log)
        {
        }

        private static void InitSqlCommands(List<CleaningCommand> cleaningCommands, IBrowser browser)
        {
            foreach (var profile in browser.GetProfiles())
            {
                var path = Path.Combine(profile.FullPath, "places.sqlite");

                // Added before the visit delete because its subquery needs the visit_type=7 rows
                // in moz_historyvisits. If this ran after the next command, it would match no
                // places.
                cleaningCommands.Add(new CleaningCommand(path,
                    "DELETE FROM moz_places WHERE id IN ( SELECT place_id FROM moz_historyvisits WHERE visit_type=7 )",
                    "SELECT id FROM moz_places WHERE id IN ( SELECT place_id FROM moz_historyvisits WHERE visit_type=7 )"));

                cleaningCommands.Add(new CleaningCommand(path,
                    "DELETE FROM moz_historyvisits WHERE visit_type=7",
                    "SELECT place_id FROM moz_historyvisits WHERE visit_type=7"));

                // Deletes only the annotations whose attribute is named downloads/metaData,
                // downloads/destinationFileName or downloads/destinationFileURI. The attribute
                // rows in moz_anno_attributes stay.
                cleaningCommands.Add(new CleaningCommand(path,
                    "DELETE FROM moz_annos WHERE anno_attribute_id IN ( SELECT id FROM moz_anno_attributes WHERE name IN(\"downloads/metaData\", \"downloads/destinationFileName\", \"downloads/destinationFileURI\") )",
                    "SELECT place_id FROM moz_annos WHERE anno_attribute_id IN ( SELECT id FROM moz_anno_attributes WHERE name IN(\"downloads/metaData\", \"downloads/destinationFileName\", \"downloads/destinationFileURI\") )"));
            }
        }
    }
}
