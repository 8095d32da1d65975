using TorroVia.Core.Enums;

namespace TorroVia.Core.Models.Backup
{
    /// <summary>
    /// One backed up piece of a profile: a file (FileName relative to the profile folder) or the
    /// setting lines taken from the file FileName.
    /// </summary>
    public class BackupData
    {
        public BackupDataType BackupDataType { get; set; }
        public BackupLocationType BackupLocationType { get; set; }
        public string ProfileName { get; set; }
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }
}
