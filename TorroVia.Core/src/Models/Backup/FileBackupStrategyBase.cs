using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Backup
{
    /// <summary>
    /// Backs up files of a profile folder (names may hold wildcards) and writes them back there.
    /// </summary>
    public abstract class FileBackupStrategyBase : IBackupStrategy
    {
        protected readonly BackupDataType _backupDataType;
        private readonly string[] _files;
        protected readonly ICytaLin _log;

        public BackupDataType BackupDataType => _backupDataType;

        protected FileBackupStrategyBase(BackupDataType backupDataType, string[] files, ICytaLin log)
        {
            _backupDataType = backupDataType;
            _files = files;
            _log = log;
        }

        public virtual List<BackupData> GetBackupData(IProfile profile)
        {
            return FileHelper.GetMatchingFiles(profile.FullPath, _files)
                .Select(file => BackupDataFactory.CreateFromFile(_backupDataType, profile.Name, FileHelper.ReadAllBytesShared(file), Path.GetRelativePath(profile.FullPath, file)))
                .ToList();
        }

        public virtual RestoreResult RestoreFromBackup(BackupData backupData, IProfile profile, BrowserType browserType)
        {
            var targetPath = Path.Combine(profile.FullPath, backupData.FileName);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                WriteRestoredFile(targetPath, backupData.Content);
                return RestoreResult.Success;
            }
            catch (Exception e)
            {
                _log?.Error($"Could not restore {targetPath} of {browserType}", e);
                return RestoreResult.SaveFileFailed;
            }
        }

        protected virtual void WriteRestoredFile(string targetPath, byte[] content)
        {
            File.WriteAllBytes(targetPath, content);
        }
    }
}
