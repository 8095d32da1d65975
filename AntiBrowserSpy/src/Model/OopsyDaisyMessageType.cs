namespace AntiBrowserSpy.Model
{
    /// <summary>
    /// What failed, for the error dialog.
    /// </summary>
    public enum OopsyDaisyMessageType
    {
        Backup,
        Restore,
        RestorePassword,
        Autostart,
        Password,
        General
    }
}
