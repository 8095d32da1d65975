namespace TorroVia.Core.Enums
{
    /// <summary>
    /// Where a backed up piece came from: a profile file, a file inside a profile folder, or
    /// setting lines taken out of a file.
    /// </summary>
    public enum BackupLocationType
    {
        File,
        Folder,
        Setting
    }
}
