using System.Collections.Generic;
using System.IO;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Backup
{
    /// <summary>
    /// Backs up files and, with all their content, folders of a profile folder.
    /// </summary>
    public abstract class FileAndFolderBackupStrategyBase : FileBackupStrategyBase
    {
        private readonly string[] _dirs;

        protected FileAndFolderBackupStrategyBase(BackupDataType backupDataType, string[] files, string[] dirs, ICytaLin log) : base(backupDataType, files, log)
        {
            _dirs = dirs;
        }

        public override List<BackupData> GetBackupData(IProfile profile)
        {
            var result = base.GetBackupData(profile);
            foreach (var dir in _dirs)
            {
                var folder = Path.Combine(profile.FullPath, dir);
                if (!Directory.Exists(folder))
                {
                    continue;
                }

                foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    result.Add(BackupDataFactory.CreateFromFolder(_backupDataType, profile.Name, FileHelper.ReadAllBytesShared(file), Path.GetRelativePath(profile.FullPath, file)));
                }
            }

            return result;
        }
    }
}
