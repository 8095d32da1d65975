/*
 * Wraps autostart-entry handling in static calls that report failure through return values instead
 * of exceptions. Each public method except AnyWeekDaySelected asks the factory for an entry object
 * built from the application information, the entry name and the executable path, and then reads,
 * creates or deletes that entry. Exceptions are caught, written to the optional log and turned
 * into null or false. Schedule-based entries first pass through CreateTriggers, which turns a
 * ScheduleIntervalSetting into a start kind plus an optional time trigger. CreateTriggers uses
 * GetWeekDay to fold the seven day flags into one flag value.
 */
using AbAutostartManager;
using AbAutostartManager.Enum;
using AbAutostartManager.Interface;
using AbAutostartManager.Model.TimeTriggers;
using AbDefault;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using System;

namespace AntiBrowserSpy.Helper
{
    /// <summary>
    /// Static class to manage autostart entries.
    /// </summary>
    public static class AutostartHelper
    {
        #region Public methods

        /// <summary>
        /// Returns the entry's enabled state, or null when the factory or the state query threw.
        /// Null therefore means the state could not be read, not that autostart is off.
        /// </summary>
        public static bool? IsAutostartEntryActive(IAbLog log, string entryName, string path)
        {
            try
            {
                return AutostartEntryFactory
                    .GetAutostartTaskSchedulerEntry(AbstractApplication.AppInformation, entryName, path)
                    .IsAutostartEnabled;
            }
            catch (Exception e)
            {
                log?.Error($"Error while checking autostart entry for {entryName}, {path}", e);
            }

            return null;
        }

        /// <summary>
        /// Returns whatever next-run value the entry reports, and null when the lookup or the query
        /// throws, so callers cannot tell those two nulls apart.
        /// </summary>
        public static DateTime? GetNextRun(IAbLog log, string entryName, string path)
        {
            try
            {
                return AutostartEntryFactory
                    .GetAutostartTaskSchedulerEntry(AbstractApplication.AppInformation, entryName, path).GetNextRun();
            }
            catch (Exception e)
            {
                log?.Error($"Error while checking next run date for {entryName}, {path}", e);
            }

            return null;
        }

        /// <summary>
        /// An entry that already reports itself enabled is left untouched and still counts as
        /// success. The arguments and admin-rights flag passed here are therefore not applied to an
        /// existing entry.
        /// </summary>
        public static bool CreateAutostartEntry(IAbLog log, string entryName, string path, string arguments,
            bool startWithAdminRights = false)
        {
            try
            {
                IAutostartEntry autostartEntry = AutostartEntryFactory.GetAutostartTaskSchedulerEntry(
                    AbstractApplication.AppInformation,
                    entryName, path, arguments, startWithAdminRights: startWithAdminRights);

                // Autostart entry already exists
                if (autostartEntry.IsAutostartEnabled)
                {
                    return true;
                }

                // Create autostart entry
                autostartEntry.CreateEntry();

                // Success
                return true;
            }
            catch (Exception e)
            {
                log?.Error($"Error while creating autostart entry for {entryName}, {path}", e);
            }

            return false;
        }

        /// <summary>
        /// Sets the specified autostart entry according to the passed schedule settings. An existing entry is recreated if updateEntry is set.
        /// </summary>
        public static bool SettingAutostartEntryByScheduleIntervalSetting(IAbLog log, string entryName, string path,
            ScheduleIntervalSetting scheduleIntervalSetting, bool updateEntry)
        {
            try
            {
                // Triggers are derived first because the factory takes them as construction
                // arguments. Example: Weekly at 06:30, every 2 weeks, Monday and Friday yields
                // startTrigger Timer and a WeeklyTimeTrigger for today 06:30 with interval 2 and
                // Monday|Friday.
                CreateTriggers(scheduleIntervalSetting, out var startTrigger, out ITimeTrigger timeTrigger);

                // Null is handed to the factory as the arguments, so scheduled entries carry no
                // explicit argument string.
                var autostartEntry = AutostartEntryFactory.GetAutostartTaskSchedulerEntry(
                    AbstractApplication.AppInformation,
                    entryName, path, null, startTrigger: startTrigger, timeTrigger: timeTrigger);

                // Autostart entry already exists - delete it when updating
                if (autostartEntry.IsAutostartEnabled)
                {
                    // Without updateEntry, an enabled entry is kept and the new schedule is
                    // discarded. With updateEntry, the old entry is removed first, so CreateEntry
                    // below starts from no existing entry.
                    if (updateEntry)
                    {
                        autostartEntry.DeleteEntry();
                    }
                    else
                    {
                        return true;
                    }
                }

                // Create autostart entry
                autostartEntry.CreateEntry();

                // Success
                return true;
            }
            catch (Exception e)
            {
                log?.Error(
                    $"Error while {(updateEntry ? "updating" : "creating")} autostart entry for {entryName}, {path}",
                    e);
            }

            return false;
        }

        /// <summary>
        /// Returns true once DeleteEntry has run without throwing. It returns false when the
        /// factory hands back null or when anything throws.
        /// </summary>
        public static bool DeleteAutostartEntry(IAbLog log, string entryName, string path)
        {
            try
            {
                // Instantiate AutostartEntry
                var taskSchedulerEntry =
                    AutostartEntryFactory.GetAutostartTaskSchedulerEntry(AbstractApplication.AppInformation, entryName,
                        path);

                // Delete autostart entry
                if (taskSchedulerEntry != null)
                {
                    taskSchedulerEntry.DeleteEntry();
                    return true;
                }
            }
            catch (Exception e)
            {
                log?.Error($"Error while removing autostart entry for {entryName}, {path}", e);
            }

            return false;
        }

        /// <summary>
        /// A null setting counts as no day selected and gives false. Otherwise the result is true
        /// as soon as any one of the seven day flags is set.
        /// </summary>
        public static bool AnyWeekDaySelected(ScheduleIntervalSetting scheduleIntervalSetting)
        {
            return scheduleIntervalSetting != null && (scheduleIntervalSetting.OnMonday ||
                                                       scheduleIntervalSetting.OnTuesday ||
                                                       scheduleIntervalSetting.OnWednesday ||
                                                       scheduleIntervalSetting.OnThursday ||
                                                       scheduleIntervalSetting.OnFriday ||
                                                       scheduleIntervalSetting.OnSaturday ||
                                                       scheduleIntervalSetting.OnSunday);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Starts from WeekDay.Never and ORs in one flag per selected day. Monday plus Sunday gives
        /// Monday|Sunday, and no selected day leaves Never. The setting must not be null here,
        /// because it is dereferenced directly.
        /// </summary>
        private static WeekDay GetWeekDay(ScheduleIntervalSetting scheduleIntervalSetting)
        {
            var weekDay = WeekDay.Never;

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

        private static void CreateTriggers(ScheduleIntervalSetting scheduleIntervalSetting,
            out StartTrigger startTrigger, out ITimeTrigger timeTrigger)
        {
            // These defaults stay in place on every path except the two timed cases, which replace
            // them.
            startTrigger = StartTrigger.Logon;
            timeTrigger = null;
            // Only the date part of now is used: the first run is today's date with the configured
            // hour and minute and zero seconds. AtHour must be 0–23 and AtMinute 0–59, or the
            // DateTime constructor throws, which the public caller catches and reports as false.
            var now = DateTime.Now;
            switch (scheduleIntervalSetting.ScheduleIntervalType)
            {
                case ScheduleIntervalType.Daily:
                    startTrigger = StartTrigger.Timer;
                    // Example: AtHour 22, AtMinute 15 and RepeatEveryXDays 3 give a trigger that
                    // starts today at 22:15:00 and repeats every 3 days.
                    timeTrigger = new DailyTimeTrigger(new DateTime(now.Year, now.Month, now.Day,
                        scheduleIntervalSetting.AtHour, scheduleIntervalSetting.AtMinute, 0),
                        scheduleIntervalSetting.RepeatEveryXDays, true);
                    break;
                case ScheduleIntervalType.Weekly:
                    timeTrigger = new WeeklyTimeTrigger(new DateTime(now.Year, now.Month, now.Day,
                            scheduleIntervalSetting.AtHour, scheduleIntervalSetting.AtMinute, 0),
                        scheduleIntervalSetting.RepeatEveryXWeeks, GetWeekDay(scheduleIntervalSetting), true);
                    startTrigger = StartTrigger.Timer;
                    break;
                // Both startup kinds, and any value not listed, map to a logon start without a
                // time trigger.
                case ScheduleIntervalType.AtStartup:
                case ScheduleIntervalType.AtSystemStartup:
                default:
                    startTrigger = StartTrigger.Logon;
                    break;
            }
        }

        #endregion
    }
}
