/*
 * Message kinds with fixed numeric values: backup, restore, restore password and autostart.
 */
namespace AntiBrowserSpy.Model
{
    public enum UpsyDaisyMessageType
    {
        Backup = 0,
        Restore = 1,
        RestorePassword = 2,
        Autostart = 3,
    }
}
