namespace AntiBrowserSpy.Model.Events
{
    /// <summary>
    /// Indicates that the user wants to hide/unhide the warning about the synchronization of the settings.
    /// </summary>
    public class HidePreferenceSyncWarningChangedEvent
    {
    }
}
