using System.Collections.Generic;
using System.IO;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Cleaning
{
    /// <summary>
    /// Removes download records from places.sqlite: visits of type 7 and download annotations.
    /// </summary>
    public class GeckoDownloadlistCleaningStrategy : SqlCommandCleaningStrategy
    {
        public GeckoDownloadlistCleaningStrategy(GeckoBrowserBase browser,
                                                 ICytaLin log)
            : base( browser, CleaningDataType.DownloadList, InitSqlCommands, log) {}

        private static void InitSqlCommands( List<CleaningCommand> cleaningCommands,
                                             IBrowser              browser ) {
            foreach ( var profile in browser.GetProfiles() ) {
                var path = Path.Combine( profile.FullPath, "places.sqlite" );

                // Places are deleted before their type 7 visits because the subquery needs those
                // visit rows to find them.
                cleaningCommands.Add( new CleaningCommand( path,
                                                           "DELETE FROM moz_places WHERE id IN ( SELECT place_id FROM moz_historyvisits WHERE visit_type=7 )",
                                                           "SELECT id FROM moz_places WHERE id IN ( SELECT place_id FROM moz_historyvisits WHERE visit_type=7 )" ) );
                cleaningCommands.Add( new CleaningCommand( path,
                                                           "DELETE FROM moz_historyvisits WHERE visit_type=7",
                                                           "SELECT place_id FROM moz_historyvisits WHERE visit_type=7" ) );
                // Annotations are matched by attribute name, so this step does not depend on the
                // visit rows already removed.
                cleaningCommands.Add( new CleaningCommand( path,
                                                           "DELETE FROM moz_annos WHERE anno_attribute_id IN ( SELECT id FROM moz_anno_attributes WHERE name IN(\"downloads/metaData\", \"downloads/destinationFileName\", \"downloads/destinationFileURI\") )",
                                                           "SELECT place_id FROM moz_annos WHERE anno_attribute_id IN ( SELECT id FROM moz_anno_attributes WHERE name IN(\"downloads/metaData\", \"downloads/destinationFileName\", \"downloads/destinationFileURI\") )" ) );
            }
        }
    }
}
