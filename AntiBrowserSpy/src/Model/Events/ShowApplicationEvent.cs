/*
 * Immutable message with two flags; DismissNotification is true unless the caller passes false
 * explicitly.
 */
namespace AntiBrowserSpy.Model.Events
{
    public sealed class ShowApplicationEvent
    {
        public bool ShowTrialScreen { get; }
        public bool DismissNotification { get; }

        public ShowApplicationEvent(bool showTrialScreen, bool dismissNotification = true)
        {
            ShowTrialScreen = showTrialScreen;
            DismissNotification = dismissNotification;
        }
    }
}
