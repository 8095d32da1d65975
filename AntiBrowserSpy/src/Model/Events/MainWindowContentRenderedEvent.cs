/*
 * Sealed empty message; subscribers react only to its type.
 */
namespace AntiBrowserSpy.Model.Events
{
    public sealed class MainWindowContentRenderedEvent
    {
    }
}
