/*
 * Empty message type; its type alone is the signal.
 */
namespace AntiBrowserSpy.Model.Events
{
    public class RetryBackupEvent
    {
    }
}
