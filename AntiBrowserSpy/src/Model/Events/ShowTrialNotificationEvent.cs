/*
 * Immutable message carrying one integer day count, set at construction.
 */
namespace AntiBrowserSpy.Model.Events
{
    public sealed class ShowTrialNotificationEvent
    {
        public int DaysLeft { get; }

        public ShowTrialNotificationEvent(int daysLeft)
        {
            DaysLeft = daysLeft;
        }
    }
}
