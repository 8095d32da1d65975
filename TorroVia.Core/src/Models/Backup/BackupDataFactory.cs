using TorroVia.Core.Enums;

namespace TorroVia.Core.Models.Backup
{
    public static class BackupDataFactory
    {
        public static BackupData CreateFromFile(BackupDataType backupDataType, string profileName, byte[] content, string fileName) =>
            Create(backupDataType, BackupLocationType.File, profileName, content, fileName);

        public static BackupData CreateFromFolder(BackupDataType backupDataType, string profileName, byte[] content, string fileName) =>
            Create(backupDataType, BackupLocationType.Folder, profileName, content, fileName);

        public static BackupData CreateFromSetting(BackupDataType backupDataType, string profileName, byte[] content, string fileName) =>
            Create(backupDataType, BackupLocationType.Setting, profileName, content, fileName);

        private static BackupData Create(BackupDataType backupDataType, BackupLocationType locationType, string profileName, byte[] content, string fileName)
        {
            return new BackupData
            {
                BackupDataType = backupDataType,
                BackupLocationType = locationType,
                ProfileName = profileName,
                Content = content,
                FileName = fileName
            };
        }
    }
}
