/*
 * Empty message type; subscribers react to its type alone.
 */
namespace AntiBrowserSpy.Model.Events
{
    public class ShowBuyScreenEvent
    {
    }
}
