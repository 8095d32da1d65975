namespace AntiBrowserSpy.Services;

/// <summary>
/// The autostart and scheduled-task entries of the program and its Backup and Cleanup runs.
/// </summary>
public interface IAutostartHelper
{
    bool? IsAutostartEntryActive(string entryName, string path);

    DateTime? GetNextRun(string entryName, string path);

    bool CreateAutostartEntry(string entryName, string path, string arguments, bool startWithAdminRights = false);

    bool SettingAutostartEntryByScheduleIntervalSetting(string entryName, string path, ScheduleIntervalSetting scheduleIntervalSetting, bool updateEntry);

    bool DeleteAutostartEntry(string entryName, string path);

    bool AnyWeekDaySelected(ScheduleIntervalSetting scheduleIntervalSetting);
}
