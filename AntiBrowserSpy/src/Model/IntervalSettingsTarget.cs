namespace AntiBrowserSpy.Model
{
    /// <summary>
    /// The scheduled task an interval setting belongs to.
    /// </summary>
    public enum IntervalSettingsTarget
    {
        Backup,
        Cleanup
    }
}
