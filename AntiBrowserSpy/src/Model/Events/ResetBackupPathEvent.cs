/*
 * Message carrying one backup path string, given to the constructor and settable afterwards.
 */
namespace AntiBrowserSpy.Model.Events
{
    public class ResetBackupPathEvent
    {
        public ResetBackupPathEvent(string backupBasePath)
        {
            BackupPath = backupBasePath;
        }

        public string BackupPath { get; set; }
    }
}
