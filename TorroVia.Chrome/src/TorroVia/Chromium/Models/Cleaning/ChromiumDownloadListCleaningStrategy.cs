using System;
using System.Collections.Generic;
using System.IO;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Cleaning
{
    public class ChromiumDownloadListCleaningStrategy : MultiCleaningStrategy
    {
        private static readonly string[] _files = { "DownloadMetadata" };

        private static readonly CleaningTable[] _tables =
        {
            new CleaningTable("History", "downloads"),
            new CleaningTable("History", "downloads_url_chains")
        };

        public ChromiumDownloadListCleaningStrategy(ChromiumBrowserBase browser, ICytaLin log) : base(browser,
            CleaningDataType.DownloadList, log)
        {
        }

        protected override void InitCleaningStrategies(List<ICleaningStrategy> cleaningStrategies)
        {
            cleaningStrategies.Add(new FileCleaningStrategy(_browser, CleaningDataType, _files, _log));
            cleaningStrategies.Add(new TableCleaningStrategy(_browser, CleaningDataType, _tables, _log));
        }

        /// <summary>
        /// Short-circuit: when base.DoCleanUp() returns false, RemoveManifest never runs, so the
        /// manifest is left in place.
        /// </summary>
        protected override bool DoCleanUp()
        {
            return base.DoCleanUp() && RemoveManifest();
        }

        /// <summary>
        /// Deletes every profile's manifest; one failure is logged and marks the result false, but
        /// the loop still goes on with the remaining profiles.
        /// </summary>
        private bool RemoveManifest()
        {
            bool result = true;

            foreach (IProfile profile in _browser.GetProfiles())
            {
                string filePath = GetManifest(profile);

                // A missing manifest is skipped and counts as success.
                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception e)
                    {
                        _log?.Error("Error while deleting " + filePath + ", ChromeDownloadListCleaningStrategy", e);
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// "CURRENT" holds the manifest file name; the newline is removed, so for example
        /// "MANIFEST-000001\n" resolves to FullPath\MANIFEST-000001.
        /// </summary>
        private string GetManifest(IProfile profile)
        {
            FileContent currentFileContent = FileHelper.LoadFileContent(Path.Combine(profile.FullPath, "CURRENT"), _log);
            return Path.Combine(profile.FullPath, currentFileContent.Content.Replace("\n", ""));
        }
    }
}
