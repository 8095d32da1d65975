/*
 * Immutable message carrying the name of one application setting as a string.
 */
namespace AntiBrowserSpy.Model.Events
{
    public class UpdateAppSettingsEvent
    {
        public string SettingName { get; }

        public UpdateAppSettingsEvent(string settingName)
        {
            SettingName = settingName;
        }
    }
}
