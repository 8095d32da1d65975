namespace AntiBrowserSpy.Commons.Model
{
    /// <summary>
    /// Cleanup settings.
    /// </summary>
    public class ScheduledCleanupSettings : ScheduledSettingsBase
    {
        /// <summary>
        /// <inheritdoc cref="ScheduledSettingsBase()"/>
        /// </summary>
        public ScheduledCleanupSettings()
        {
        }
    }
}
