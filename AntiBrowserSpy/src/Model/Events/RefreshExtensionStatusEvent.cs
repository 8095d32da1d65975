/*
 * Empty message type; publishing it carries no data at all.
 */
namespace AntiBrowserSpy.Model.Events
{
    public class RefreshExtensionStatusEvent
    {
    }
}
