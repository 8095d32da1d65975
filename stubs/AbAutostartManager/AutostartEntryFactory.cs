// Stand-in for the maker's AbAutostartManager library (not served by any registry): autostart and
// schedule entries as Windows Task Scheduler tasks, through the TaskScheduler package.
using System;
using System.Security.Principal;
using AbAutostartManager.Enum;
using AbAutostartManager.Interface;
using AlbeLix.Models;
using Microsoft.Win32.TaskScheduler;

namespace AbAutostartManager
{
    public static class AutostartEntryFactory
    {
        /// <summary>
        /// The task named entryName that starts the program at path, at the user's logon or on the
        /// time trigger's schedule.
        /// </summary>
        public static IAutostartEntry GetAutostartTaskSchedulerEntry(AppInformation appInformation, string entryName, string path,
            string arguments = null, StartTrigger startTrigger = StartTrigger.Logon, ITimeTrigger timeTrigger = null, bool startWithAdminRights = false)
        {
            return new TaskSchedulerEntry(appInformation, entryName, path, arguments, startTrigger, timeTrigger, startWithAdminRights);
        }

        private sealed class TaskSchedulerEntry : IAutostartEntry
        {
            private readonly AppInformation _appInformation;
            private readonly string _entryName;
            private readonly string _path;
            private readonly string _arguments;
            private readonly StartTrigger _startTrigger;
            private readonly ITimeTrigger _timeTrigger;
            private readonly bool _startWithAdminRights;

            public TaskSchedulerEntry(AppInformation appInformation, string entryName, string path, string arguments,
                StartTrigger startTrigger, ITimeTrigger timeTrigger, bool startWithAdminRights)
            {
                _appInformation = appInformation;
                _entryName = entryName;
                _path = path;
                _arguments = arguments;
                _startTrigger = startTrigger;
                _timeTrigger = timeTrigger;
                _startWithAdminRights = startWithAdminRights;
            }

            public bool IsAutostartEnabled
            {
                get
                {
                    using var task = TaskService.Instance.GetTask(_entryName);
                    return task != null && task.Enabled;
                }
            }

            public DateTime? GetNextRun()
            {
                using var task = TaskService.Instance.GetTask(_entryName);
                return task == null || task.NextRunTime == DateTime.MinValue ? null : task.NextRunTime;
            }

            public void CreateEntry()
            {
                var user = WindowsIdentity.GetCurrent().Name;
                using var definition = TaskService.Instance.NewTask();
                definition.RegistrationInfo.Author = _appInformation?.CompanyName;
                definition.RegistrationInfo.Description = _appInformation?.Title;
                definition.Principal.UserId = user;
                definition.Principal.LogonType = TaskLogonType.InteractiveToken;
                definition.Principal.RunLevel = _startWithAdminRights ? TaskRunLevel.Highest : TaskRunLevel.LUA;
                definition.Settings.DisallowStartIfOnBatteries = false;
                definition.Settings.StopIfGoingOnBatteries = false;
                definition.Settings.ExecutionTimeLimit = TimeSpan.Zero;
                definition.Settings.StartWhenAvailable = true;
                definition.Triggers.Add(_startTrigger == StartTrigger.Time && _timeTrigger != null
                    ? _timeTrigger.CreateTrigger()
                    : new LogonTrigger { UserId = user });
                definition.Actions.Add(new ExecAction(_path, _arguments, System.IO.Path.GetDirectoryName(_path)));
                TaskService.Instance.RootFolder.RegisterTaskDefinition(_entryName, definition);
            }

            public void DeleteEntry()
            {
                TaskService.Instance.RootFolder.DeleteTask(_entryName, false);
            }
        }
    }
}

namespace AbAutostartManager.Interface
{
    public interface IAutostartEntry
    {
        bool IsAutostartEnabled { get; }

        DateTime? GetNextRun();

        void CreateEntry();

        void DeleteEntry();
    }

    public interface ITimeTrigger
    {
        /// <summary>
        /// The Task Scheduler trigger for this schedule.
        /// </summary>
        Trigger CreateTrigger();
    }
}

namespace AbAutostartManager.Enum
{
    public enum StartTrigger
    {
        Logon,
        Time
    }

    [Flags]
    public enum WeekDay
    {
        None = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }
}

namespace AbAutostartManager.Model.TimeTriggers
{
    /// <summary>
    /// From start on, every daysInterval days at start's time of day.
    /// </summary>
    public class DailyTimeTrigger : ITimeTrigger
    {
        private readonly DateTime _start;
        private readonly short _daysInterval;

        public DailyTimeTrigger(DateTime start, short daysInterval)
        {
            _start = start;
            _daysInterval = daysInterval;
        }

        public Trigger CreateTrigger() => new DailyTrigger(_daysInterval) { StartBoundary = _start };
    }

    /// <summary>
    /// From start on, on the given days of every weeksInterval-th week at start's time of day.
    /// </summary>
    public class WeeklyTimeTrigger : ITimeTrigger
    {
        private readonly DateTime _start;
        private readonly short _weeksInterval;
        private readonly WeekDay _days;

        public WeeklyTimeTrigger(DateTime start, short weeksInterval, WeekDay days)
        {
            _start = start;
            _weeksInterval = weeksInterval;
            _days = days;
        }

        // WeekDay has the values of the Task Scheduler's DaysOfTheWeek.
        public Trigger CreateTrigger() => new WeeklyTrigger((DaysOfTheWeek)_days, _weeksInterval) { StartBoundary = _start };
    }
}
