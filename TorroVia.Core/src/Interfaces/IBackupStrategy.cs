using System.Collections.Generic;
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;

namespace TorroVia.Core.Interfaces
{
    public interface IBackupStrategy
    {
        BackupDataType BackupDataType { get; }
        List<BackupData> GetBackupData(IProfile profile);
        RestoreResult RestoreFromBackup(BackupData backupData, IProfile profile, BrowserType browserType);
    }
}
