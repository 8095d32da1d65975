namespace AntiBrowserSpy.Commons.Enums
{
    /// <summary>
    /// The groups of the main menu: the browsers' settings (anti-spy), their cleanings, and the
    /// backup.
    /// </summary>
    public enum MenuGroup
    {
        Setting,
        Cleaning,
        Backup
    }
}
