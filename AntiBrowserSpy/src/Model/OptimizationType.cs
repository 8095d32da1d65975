namespace AntiBrowserSpy.Model
{
    /// <summary>
    /// The tasks of an optimization, in the order they are shown.
    /// </summary>
    public enum OptimizationType
    {
        Settings,
        Cleanings,
        Backup,
        StealthBrowser
    }
}
