/*
 * Empty message type; subscribers react to the type itself, with no payload.
 */
namespace AntiBrowserSpy.Model.Events
{
    public class AbortBackupEvent
    {
    }
}
