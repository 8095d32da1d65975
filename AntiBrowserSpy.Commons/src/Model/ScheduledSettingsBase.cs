using System.Collections.Generic;
using TorroVia.Core.Enums;
using DateTime = System.DateTime;

namespace AntiBrowserSpy.Commons.Model
{
    /// <summary>
    /// Base class for scheduled tasks (backup, cleanup...).
    /// </summary>
    public abstract class ScheduledSettingsBase
    {
        /// <summary>
        /// Keeps BrowserTypes and ScheduleIntervalSetting non-null for new instances. Setters can
        /// still replace them with null.
        /// </summary>
        protected ScheduledSettingsBase()
        {
            BrowserTypes = new List<BrowserType>();
            ScheduleIntervalSetting = new ScheduleIntervalSetting();
        }

        /// <summary>
        /// Is scheduled task active
        /// </summary>
        public bool TaskActive { get; set; }

        /// <summary>
        /// Define any settings for event trigger interval task
        /// </summary>
        public ScheduleIntervalSetting ScheduleIntervalSetting { get; set; }

        /// <summary>
        /// Browsers types concerned by the task.
        /// </summary>
        public List<BrowserType> BrowserTypes { get; set; }

        /// <summary>
        /// Used to know if the last task execution was successful on all browsers
        /// </summary>
        public bool TaskCompletedOnAllBrowsers { get; set; }
    }

    /// <summary>
    /// Defaults to repeating every 1 day or week at 12:30. AtHour and AtMinute are not
    /// range-checked here.
    /// </summary>
    public class ScheduleIntervalSetting
    {
        public ScheduleIntervalSetting()
        {
            RepeatEveryXDays = 1;
            RepeatEveryXWeeks = 1;
            AtMinute = 30;
            AtHour = 12;
        }

        /// <summary>
        /// Type of interval
        /// </summary>
        public ScheduleIntervalType ScheduleIntervalType { get; set; }

        ///<summary>
        /// Repeat every X Day
        /// </summary>
        public short RepeatEveryXDays { get; set; }

        ///<summary>
        /// Repeat every X Week
        /// </summary>
        public short RepeatEveryXWeeks { get; set; }

        ///<summary>
        /// Selected days in the monthly interval
        /// </summary>
        public bool OnSunday { get; set; }
        /// <summary>
        /// Selected days in the monthly interval
        /// </summary>
        public bool OnSaturday { get; set; }
        /// <summary>
        /// Selected days in the monthly interval
        /// </summary>
        public bool OnFriday { get; set; }
        /// <summary>
        /// Selected days in the weekly interval
        /// </summary>
        public bool OnThursday { get; set; }
        /// <summary>
        /// Selected days in the weekly interval
        /// </summary>
        public bool OnWednesday { get; set; }
        /// <summary>
        /// Selected days in the weekly interval
        /// </summary>
        public bool OnTuesday { get; set; }
        /// <summary>
        /// Selected days in the weekly interval
        /// </summary>
        public bool OnMonday { get; set; }

        ///<summary>
        /// Specified minute for the start-time
        /// </summary>
        public int AtMinute { get; set; }

        ///<summary>
        /// Specified hour for the start-time
        /// </summary>
        public int AtHour { get; set; }

        /// <summary>
        /// Null means no execution has been recorded yet.
        /// </summary>
        public DateTime? LastExecution { get; set; }
    }
}
