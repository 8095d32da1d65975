/*
 * Empty message type with no payload; only its type matters.
 */
namespace AntiBrowserSpy.Model.Events
{
    public class RefreshBackupViewEvent
    {
    }
}
