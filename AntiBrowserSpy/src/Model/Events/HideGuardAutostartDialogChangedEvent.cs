namespace AntiBrowserSpy.Model.Events
{
    /// <summary>
    /// Indicates that the user wants to hide/unhide the GuardAutostartDialog.
    /// </summary>
    public class HideGuardAutostartDialogChangedEvent
    {
    }
}
