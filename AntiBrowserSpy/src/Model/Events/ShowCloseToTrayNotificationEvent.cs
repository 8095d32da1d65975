/*
 * Immutable message with one flag that stays false unless the caller passes true.
 */
namespace AntiBrowserSpy.Model.Events
{
    public sealed class ShowCloseToTrayNotificationEvent
    {
        public bool ForceNotification { get; }

        public ShowCloseToTrayNotificationEvent(bool forceNotification = false)
        {
            ForceNotification = forceNotification;
        }
    }
}
