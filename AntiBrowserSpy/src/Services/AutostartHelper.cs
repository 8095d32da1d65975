/*
 * Wraps a task-scheduler autostart entry so that the app can check it, read its next run time,
 * create it, replace it or delete it. Each public operation asks AutostartEntryFactory for an
 * entry built from the stored AppInformation, an entry name and a path, then acts on it inside a
 * try block. Failures are logged and returned as null or false rather than thrown. For scheduled
 * entries, CreateTriggers turns a ScheduleIntervalSetting into a start trigger and an optional
 * time trigger before the entry is built. GetWeekDay supplies the day flags for weekly schedules.
 */
using System;
using AbAutostartManager;
using AbAutostartManager.Enum;
using AbAutostartManager.Interface;
using AbAutostartManager.Model.TimeTriggers;
using AlbeLix.Helpers;
using AlbeLix.Models;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;

namespace AntiBrowserSpy.Services
{
    /// <summary>
    /// Stateless apart from the injected log and app information; the log may be null, since every
    /// use goes through the null-conditional operator.
    /// </summary>
    public sealed class AutostartHelper : IAutostartHelper
    {
        private readonly IAbLog _log;
        private readonly AppInformation _appInformation;

        public AutostartHelper(IAbLog log, AppInformation appInformation)
        {
            _log = log;
            _appInformation = appInformation;
        }

        /// <summary>
        /// Returns a nullable bool so that callers can tell a failed check (null, with the
        /// exception logged) from an entry that exists but is not enabled (false).
        /// </summary>
        public bool? IsAutostartEntryActive(string entryName, string path)
        {
            try
            {
                var autostartEntry = AutostartEntryFactory.GetAutostartTaskSchedulerEntry(_appInformation, entryName, path);
                return autostartEntry.IsAutostartEnabled;
            }
            catch (Exception ex)
            {
                _log?.Error($"Error while checking auto-start entry for {entryName}, {path}", ex);
            }
            return null;
        }

        /// <summary>
        /// Returns null when building or querying the entry throws; otherwise it returns whatever
        /// the entry reports as its next run.
        /// </summary>
        public DateTime? GetNextRun(string entryName, string path)
        {
            try
            {
                var autostartEntry = AutostartEntryFactory.GetAutostartTaskSchedulerEntry(_appInformation, entryName, path);
                return autostartEntry.GetNextRun();
            }
            catch (Exception ex)
            {
                _log?.Error($"Error while checking next run date for {entryName}, {path}", ex);
            }
            return null;
        }

        /// <summary>
        /// Forwards the instance's log and app information to the static overload, which can also
        /// be used without an instance.
        /// </summary>
        public bool CreateAutostartEntry(string entryName, string path, string arguments, bool startWithAdminRights = false)
        {
            return CreateAutostartEntry(_log, _appInformation, entryName, path, arguments, startWithAdminRights);
        }

        /// <summary>
        /// Builds an entry with the given arguments and admin-rights flag. It creates the entry
        /// only when it is not already enabled, so repeated calls are harmless and return true. It
        /// returns false only when an exception was caught and logged.
        /// </summary>
        public static bool CreateAutostartEntry(IAbLog log, AppInformation appInformation, string entryName, string path, string arguments, bool startWithAdminRights = false)
        {
            try
            {
                var autostartEntry = AutostartEntryFactory.GetAutostartTaskSchedulerEntry(appInformation, entryName, path, arguments, startWithAdminRights: startWithAdminRights);
                // An existing enabled entry is kept as is, even if its arguments or admin-rights
                // flag differ from the ones passed here.
                if (autostartEntry.IsAutostartEnabled)
                {
                    return true;
                }
                autostartEntry.CreateEntry();
                return true;
            }
            catch (Exception ex)
            {
                log?.Error($"Error while creating auto-start entry for {entryName}, {path}", ex);
            }
            return false;
        }

        /// <summary>
        /// Builds triggers from the schedule, then acts on the current state. If the entry is not
        /// enabled, it is created. If it is enabled and updateEntry is false, it is left alone. If
        /// it is enabled and updateEntry is true, it is deleted and recreated, so the new triggers
        /// take effect. Invalid hour or minute values make the DateTime constructor in
        /// CreateTriggers throw, which lands in the catch and yields false.
        /// </summary>
        public bool SettingAutostartEntryByScheduleIntervalSetting(string entryName, string path, ScheduleIntervalSetting scheduleIntervalSetting, bool updateEntry)
        {
            try
            {
                CreateTriggers(scheduleIntervalSetting, out var startTrigger, out var timeTrigger);

                var autostartEntry = AutostartEntryFactory.GetAutostartTaskSchedulerEntry(_appInformation, entryName, path, 
                    startTrigger: startTrigger, timeTrigger: timeTrigger);
                if (autostartEntry.IsAutostartEnabled)
                {
                    if (updateEntry)
                    {
                        // Deleting first lets the following CreateEntry write the entry again with
                        // the triggers built above.
                        autostartEntry.DeleteEntry();
                    }
                    else
                    {
                        return true;
                    }
                }
                autostartEntry.CreateEntry();
                return true;
            }
            catch (Exception ex)
            {
                // The log message names the operation from updateEntry, so a failed replace reads
                // "updating" and a first creation reads "creating".
                _log?.Error($"Error while {(updateEntry ? "updating" : "creating")} auto-start entry for {entryName}, {path}", ex);
            }
            return false;
        }

        public bool DeleteAutostartEntry(string entryName, string path)
        {
            return DeleteAutostartEntry(_log, _appInformation, entryName, path);
        }

        /// <summary>
        /// Returns true only when the factory produced an entry and DeleteEntry did not throw. A
        /// null entry or an exception gives false.
        /// </summary>
        public static bool DeleteAutostartEntry(IAbLog log, AppInformation appInformation, string entryName, string path)
        {
            try
            {
                var autostartEntry = AutostartEntryFactory.GetAutostartTaskSchedulerEntry(appInformation, entryName, path);
                if (autostartEntry != null)
                {
                    autostartEntry.DeleteEntry();
                    return true;
                }
            }
            catch (Exception ex)
            {
                log?.Error($"Error while removing auto-start entry for {entryName}, {path}", ex);
            }
            return false;
        }

        /// <summary>
        /// Returns false for a null setting, so callers can use it before CreateTriggers or
        /// GetWeekDay, which both dereference the setting without a null check.
        /// </summary>
        public bool AnyWeekDaySelected(ScheduleIntervalSetting scheduleIntervalSetting)
        {
            return scheduleIntervalSetting != null && (scheduleIntervalSetting.OnMonday
                || scheduleIntervalSetting.OnTuesday
                || scheduleIntervalSetting.OnWednesday
                || scheduleIntervalSetting.OnThursday
                || scheduleIntervalSetting.OnFriday
                || scheduleIntervalSetting.OnSaturday
                || scheduleIntervalSetting.OnSunday);
        }

        /// <summary>
        /// Combines the selected days into one flags value. For example, OnMonday and OnFriday give
        /// Monday | Friday. With no day selected the result stays WeekDay.None.
        /// </summary>
        private static WeekDay GetWeekDay(ScheduleIntervalSetting scheduleIntervalSetting)
        {
            var weekDay = WeekDay.None;

            if (scheduleIntervalSetting.OnMonday)
            {
                weekDay |= WeekDay.Monday;
            }
            if (scheduleIntervalSetting.OnTuesday)
            {
                weekDay |= WeekDay.Tuesday;
            }
            if (scheduleIntervalSetting.OnWednesday)
            {
                weekDay |= WeekDay.Wednesday;
            }
            if (scheduleIntervalSetting.OnThursday)
            {
                weekDay |= WeekDay.Thursday;
            }
            if (scheduleIntervalSetting.OnFriday)
            {
                weekDay |= WeekDay.Friday;
            }
            if (scheduleIntervalSetting.OnSaturday)
            {
                weekDay |= WeekDay.Saturday;
            }
            if (scheduleIntervalSetting.OnSunday)
            {
                weekDay |= WeekDay.Sunday;
            }

            return weekDay;
        }

        /// <summary>
        /// Defaults to a logon trigger with no time trigger, and only the Daily and Weekly cases
        /// replace both. The time trigger's start is today's local date at AtHour:AtMinute with
        /// zero seconds. For example, a call at any time on a given day with AtHour 7 and AtMinute
        /// 15 yields 07:15:00 local on that day.
        /// </summary>
        private static void CreateTriggers(ScheduleIntervalSetting scheduleIntervalSetting, out StartTrigger startTrigger, out ITimeTrigger timeTrigger)
        {
            startTrigger = StartTrigger.Logon;
            timeTrigger = null;

            var now = DateTimeProvider.Now;

            switch (scheduleIntervalSetting.ScheduleIntervalType)
            {
                case ScheduleIntervalType.Daily:
                    startTrigger = StartTrigger.Time;
                    timeTrigger = new DailyTimeTrigger(new DateTime(now.Year, now.Month, now.Day, scheduleIntervalSetting.AtHour, scheduleIntervalSetting.AtMinute, 0, DateTimeKind.Local),
                        scheduleIntervalSetting.RepeatEveryXDays);
                    break;

                case ScheduleIntervalType.Weekly:
                    timeTrigger = new WeeklyTimeTrigger(new DateTime(now.Year, now.Month, now.Day, scheduleIntervalSetting.AtHour, scheduleIntervalSetting.AtMinute, 0, DateTimeKind.Local),
                        scheduleIntervalSetting.RepeatEveryXWeeks, GetWeekDay(scheduleIntervalSetting));
                    startTrigger = StartTrigger.Time;
                    break;

                // AtLogon and every unlisted interval type end up with a logon trigger and a null
                // time trigger.
                case ScheduleIntervalType.AtLogon:
                default:
                    startTrigger = StartTrigger.Logon;
                    break;
            }
        }
    }
}
