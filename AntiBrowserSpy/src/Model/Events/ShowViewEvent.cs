/*
 * Message carrying one view name string that stays settable.
 */
namespace AntiBrowserSpy.Model.Events
{
    public class ShowViewEvent
    {
        public string ViewName { get; set; }

        public ShowViewEvent(string view )
        {
            ViewName = view;
        }
    }
}
