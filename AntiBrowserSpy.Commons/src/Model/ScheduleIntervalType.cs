namespace AntiBrowserSpy.Commons.Model
{
    /// <summary>
    /// When a scheduled task runs. The interval settings list the values in this order and take
    /// the first three as at restart, daily and weekly.
    /// </summary>
    public enum ScheduleIntervalType
    {
        AtRestart,
        Daily,
        Weekly,
        WeeklyOnDays,
        AtLogon,
        AfterClose
    }
}
