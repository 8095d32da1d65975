using System.Collections.Generic;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Backup
{
    /// <summary>
    /// Which kinds of data of a backup to restore into a browser.
    /// </summary>
    public sealed class RestoreDataRequest
    {
        public IBrowser Browser { get; }
        public List<BackupDataType> BackupDataTypes { get; }

        public RestoreDataRequest(IBrowser browser, List<BackupDataType> backupDataTypes)
        {
            Browser = browser;
            BackupDataTypes = backupDataTypes;
        }
    }
}
