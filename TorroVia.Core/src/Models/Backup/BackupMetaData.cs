using System;
using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace TorroVia.Core.Models.Backup
{
    /// <summary>
    /// What a backup holds, readable without its password: when it was made, the browsers with
    /// their versions and their kinds of data.
    /// </summary>
    public class BackupMetaData
    {
        public DateTime TimeStamp { get; set; }
        public Dictionary<BrowserType, string> BrowserVersions { get; set; } = new Dictionary<BrowserType, string>();
        public Dictionary<BrowserType, List<BackupDataType>> BackupDataTypes { get; set; } = new Dictionary<BrowserType, List<BackupDataType>>();
        public bool HasPassword { get; set; }
        public bool IsAutomatic { get; set; }

        /// <summary>
        /// The backup file, set when the backup is listed.
        /// </summary>
        internal string FilePath { get; set; }

        public List<BackupDataType> GetBackupDataTypes(BrowserType browserType)
        {
            return BackupDataTypes.TryGetValue(browserType, out var types) ? types : new List<BackupDataType>();
        }
    }
}
