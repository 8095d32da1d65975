/*
 * Payload-free class with only a parameterless constructor; its type is the whole message.
 */
namespace AntiBrowserSpy.Model.Events
{
    public class AppLanguageChangedEvent
    {
        public AppLanguageChangedEvent()
        {
        }
    }
}
