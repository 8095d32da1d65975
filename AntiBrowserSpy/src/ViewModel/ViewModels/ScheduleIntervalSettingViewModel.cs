/*
 * Edits one ScheduleIntervalSetting in place: the day, week, hour, minute and weekday properties
 * read and write straight through to that object, so anything holding the same instance sees each
 * edit at once. An index chooses among at-restart, daily and weekly modes, and setting it flips
 * the three Active flags and writes the matching type back into the setting. Initialize fills the
 * translated list of interval names, selects the index for the stored type and loads a description
 * chosen by the target. It runs at construction and again on every language change until Dispose
 * detaches the handler.
 */
using AbLanguage.Interface;
using AbLanguage.Model;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Model;
using Easy.MessageHub;
using System;
using System.Collections.ObjectModel;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class ScheduleIntervalSettingViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        #region Delegate

        /// <summary>
        /// Callers pass only the setting and the target; the language and message hub arguments of
        /// the constructor must come from whatever builds the delegate.
        /// </summary>
        public delegate ScheduleIntervalSettingViewModel Factory(ScheduleIntervalSetting scheduleIntervalSetting, IntervalSettingsTarget intervalSettingsTarget);
        #endregion

        #region Fields

        private readonly ILanguage _language;
        /// <summary>
        /// Chooses which description text Initialize loads; it is fixed for the object's lifetime.
        /// </summary>
        private readonly IntervalSettingsTarget _intervalSettingsTarget;
        /// <summary>
        /// Replaced by a new collection on each Initialize run rather than cleared and refilled.
        /// </summary>
        private ObservableCollection<string> _intervalTypes;
        private int _selectedIndex;
        /// <summary>
        /// After SetViewByScheduleIntervalType runs, exactly one of these three flags is true;
        /// apart from their public setters, nothing else assigns them.
        /// </summary>
        private bool _dailyActive;
        private bool _weeklyActive;
        private bool _atRestartActive;
        private string _intervalSettingsDescription;

        #endregion

        #region Properties

        public string IntervalSettingsDescription
        {
            get
            {
                return _intervalSettingsDescription;
            }
            set
            {
                SetProperty(ref _intervalSettingsDescription, value);
            }
        }

        public bool DailyActive
        {
            get
            {
                return _dailyActive;
            }
            set
            {
                SetProperty(ref _dailyActive, value);
            }
        }

        public bool WeeklyActive
        {
            get
            {
                return _weeklyActive;
            }
            set
            {
                SetProperty(ref _weeklyActive, value);
            }
        }

        public bool AtRestartActive
        {
            get
            {
                return _atRestartActive;
            }
            set
            {
                SetProperty(ref _atRestartActive, value);
            }
        }

        /// <summary>
        /// There is no backing field: the value lives in ScheduleIntervalSetting, so the getter
        /// reflects changes made to that object elsewhere, but the change notification fires only
        /// when the value is set through this property.
        /// </summary>
        public int SelectedDays
        {
            get
            {
                return ScheduleIntervalSetting.RepeatEveryXDays;
            }
            set
            {
                // The cast to short keeps only the low 16 bits in an unchecked context, e.g. 70000
                // becomes 4464 (70000 − 65536), and no range check happens here.
                ScheduleIntervalSetting.RepeatEveryXDays = (short)value;     //for the NumericTextBox we cannot use value from outside 
                InvokePropertyChanged(nameof(SelectedDays));
            }
        }

        /// <summary>
        /// Same pass-through and short narrowing as SelectedDays, applied to RepeatEveryXWeeks.
        /// </summary>
        public int SelectedWeek
        {
            get
            {
                return ScheduleIntervalSetting.RepeatEveryXWeeks;
            }
            set
            {
                ScheduleIntervalSetting.RepeatEveryXWeeks = (short)value;     //for the NumericTextBox we cannot use value from outside 
                InvokePropertyChanged(nameof(SelectedWeek));
            }
        }

        /// <summary>
        /// Stored without a cast, unlike the day and week counts, and without a 0–23 check, so an
        /// out-of-range hour reaches the setting as given.
        /// </summary>
        public int SelectedHour
        {
            get
            {
                return ScheduleIntervalSetting.AtHour;
            }
            set
            {
                ScheduleIntervalSetting.AtHour = value;     //for the NumericTextBox we cannot use value from outside 
                InvokePropertyChanged(nameof(SelectedHour));
            }
        }

        /// <summary>
        /// Same pass-through as SelectedHour; no 0–59 check is made here.
        /// </summary>
        public int SelectedMinute
        {
            get
            {
                return ScheduleIntervalSetting.AtMinute;
            }
            set
            {
                ScheduleIntervalSetting.AtMinute = value;     //for the NumericTextBox we cannot use value from outside 
                InvokePropertyChanged(nameof(SelectedMinute));
            }
        }

        /// <summary>
        /// All seven weekday flags follow this pattern: they read and write the matching On-flag of
        /// the setting and raise a change for this property only.
        /// </summary>
        public bool MondayChecked
        {
            get
            {
                return ScheduleIntervalSetting.OnMonday;
            }
            set
            {
                ScheduleIntervalSetting.OnMonday = value;     //for the Checkbox we cannot use value from outside 
                InvokePropertyChanged(nameof(MondayChecked));
            }
        }

        public bool TuesdayChecked
        {
            get
            {
                return ScheduleIntervalSetting.OnTuesday;
            }
            set
            {
                ScheduleIntervalSetting.OnTuesday = value;     //for the Checkbox we cannot use value from outside 
                InvokePropertyChanged(nameof(TuesdayChecked));
            }
        }

        public bool WednesdayChecked
        {
            get
            {
                return ScheduleIntervalSetting.OnWednesday;
            }
            set
            {
                ScheduleIntervalSetting.OnWednesday = value;     //for the Checkbox we cannot use value from outside 
                InvokePropertyChanged(nameof(WednesdayChecked));
            }
        }

        public bool ThursdayChecked
        {
            get
            {
                return ScheduleIntervalSetting.OnThursday;
            }
            set
            {
                ScheduleIntervalSetting.OnThursday = value;     //for the Checkbox we cannot use value from outside 
                InvokePropertyChanged(nameof(ThursdayChecked));
            }
        }

        public bool FridayChecked
        {
            get
            {
                return ScheduleIntervalSetting.OnFriday;
            }
            set
            {
                ScheduleIntervalSetting.OnFriday = value;     //for the Checkbox we cannot use value from outside 
                InvokePropertyChanged(nameof(FridayChecked));
            }
        }

        public bool SaturdayChecked
        {
            get
            {
                return ScheduleIntervalSetting.OnSaturday;
            }
            set
            {
                ScheduleIntervalSetting.OnSaturday = value;     //for the Checkbox we cannot use value from outside 
                InvokePropertyChanged(nameof(SaturdayChecked));
            }
        }

        public bool SundayChecked
        {
            get
            {
                return ScheduleIntervalSetting.OnSunday;
            }
            set
            {
                ScheduleIntervalSetting.OnSunday = value;     //for the Checkbox we cannot use value from outside 
                InvokePropertyChanged(nameof(SundayChecked));
            }
        }

        /// <summary>
        /// The private setter means only Initialize replaces the list.
        /// </summary>
        public ObservableCollection<string> IntervalTypes
        {
            get => _intervalTypes;
            private set
            {
                SetProperty(ref _intervalTypes, value);
            }
        }

        /// <summary>
        /// The setter always calls SetViewByScheduleIntervalType, even when the value is unchanged,
        /// so assigning the same index still rewrites the Active flags and the setting's type.
        /// </summary>
        public int SelectedIndex
        {
           get => _selectedIndex;
            set
            {
                SetProperty(ref _selectedIndex, value);
                SetViewByScheduleIntervalType();
            }
        }

        /// <summary>
        /// This is the instance passed to the constructor; every Selected and Checked property
        /// edits it directly, and SetViewByScheduleIntervalType overwrites its
        /// ScheduleIntervalType.
        /// </summary>
        public ScheduleIntervalSetting ScheduleIntervalSetting { get; }
        #endregion

        #region Constructors

        public ScheduleIntervalSettingViewModel(ILanguage language,
                                                IMessageHub messageHub,
                                                ScheduleIntervalSetting scheduleIntervalSetting,
                                                IntervalSettingsTarget intervalSettingsTarget) : base(messageHub)
        {
            _language = language;
            ScheduleIntervalSetting = scheduleIntervalSetting;
            _intervalSettingsTarget = intervalSettingsTarget;

            // The handler keeps this object reachable from the language service and reruns
            // Initialize on each change until Dispose removes it.
            _language.LanguageChanged += OnAppLanguageChanged;

            // Initialize sets SelectedIndex, which in turn sets the Active flags, so the view
            // state is consistent before the constructor returns.
            Initialize();
        }
        #endregion

        #region Public methods
        public void Dispose()
        {
            _language.LanguageChanged -= OnAppLanguageChanged;
        }
        #endregion

        #region Eventhandler
        private void OnAppLanguageChanged(LanguageMeta newLanguage)
        {
            Initialize();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Maps index 0 to AtRestart and 1 to Daily; any other value, such as -1 or 5, gives
        /// Weekly, so after this runs the setting holds one of these three types.
        /// </summary>
        private void SetViewByScheduleIntervalType()
        {
            switch (SelectedIndex)
            {
                case 0:
                    AtRestartActive = true;
                    DailyActive = false;
                    WeeklyActive = false;
                    ScheduleIntervalSetting.ScheduleIntervalType = ScheduleIntervalType.AtRestart;
                    break;

                case 1:
                    AtRestartActive = false;
                    DailyActive = true;
                    WeeklyActive = false;
                    ScheduleIntervalSetting.ScheduleIntervalType = ScheduleIntervalType.Daily;
                    break;

                default:
                    AtRestartActive = false;
                    DailyActive = false;
                    WeeklyActive = true;
                    ScheduleIntervalSetting.ScheduleIntervalType = ScheduleIntervalType.Weekly;
                    break;
            }
        }

        /// <summary>
        /// Names are added in Enum.GetValues order, which is underlying-value order; each key is
        /// the prefix plus the value's name, e.g. Daily gives
        /// "AntiBrowserSpy.ScheduleIntervalType.Daily".
        /// </summary>
        private void Initialize()
        {
            IntervalTypes = new ObservableCollection<string>();
            foreach (var type in Enum.GetValues(typeof(ScheduleIntervalType)))
            {
                IntervalTypes.Add(_language.GetTranslation(string.Format("{0}.{1}", "AntiBrowserSpy.ScheduleIntervalType", type)));
            }

            // The fixed indexes 0, 1 and 2 match list positions only while the enum's values run
            // AtRestart, Daily, Weekly. A stored type outside these three leaves SelectedIndex as
            // it was, so the Active flags are not recomputed.
            switch (ScheduleIntervalSetting.ScheduleIntervalType)
            {
                case ScheduleIntervalType.AtRestart:
                    SelectedIndex = 0 ;
                        break;

                case ScheduleIntervalType.Daily:
                    SelectedIndex = 1 ;
                    break;

                case ScheduleIntervalType.Weekly:
                    SelectedIndex = 2 ;
                    break;
            }

            // The key ends in the target's enum name; Enum.GetName returns null for an undefined
            // value, which concatenates as empty text and leaves the key ending in a dot.
            IntervalSettingsDescription = _language.GetTranslation("AntiBrowserSpy.ScheduleInterval.Description." + Enum.GetName(typeof(IntervalSettingsTarget), _intervalSettingsTarget));
         }
        #endregion
    }
}
