/*
 * Feeds two tracker charts from cookie deletion statistics: a seven-day series ending today and a
 * list of the top five domains by deletion count. UpdateWeekDayValues writes counts into seven
 * fixed chart points in place, then derives the axis step, the day labels and the summary values.
 * UpdateTopBlockerChart ranks domains and builds or refreshes the bar chart. When either view has
 * nothing to show, UpdateChartEmptyState reads raw cookie data to decide on the empty state. As a
 * side effect it refills the top-blocker chart from that data and sets DeletableTrackerCount. Both
 * updates take an optional browser type, and null is passed to the statistics service unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AlbeLix.Helpers;
using AlbeLix.Interfaces;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Model;
using LiveCharts;
using LiveCharts.Defaults;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class TrackerChartViewModel : AntiBrowserSpyBaseViewModel
    {
        public delegate TrackerChartViewModel Factory();

        /// <summary>
        /// Number of intervals the weekly y-axis is split into; SetWeekDaySteps divides the maximum
        /// by this value.
        /// </summary>
        private readonly double _seperatorSteps = 5.0;
        private readonly ILanguage _language;
        private readonly IAppResourceProvider _appResourceProvider;
        private readonly CookieStatisticsService _cookieStatisticsService;
        private bool _showWeeklyChart;
        private bool _showWeeklyChartEmptyState;
        private bool _showTopBlockerChart;
        private bool _showTopBlockerChartEmptyState;
        private int _deletableTrackerCount = 1;
        /// <summary>
        /// Exactly seven points, oldest day first and today last. They are changed in place by
        /// index, so the bound collection stays the same object. TodayValue and YesterdayValue read
        /// the last two points.
        /// </summary>
        private ChartValues<ObservableValue> _weekDayValues = new ChartValues<ObservableValue>()
        {
            new ObservableValue(1),
            new ObservableValue(1),
            new ObservableValue(1),
            new ObservableValue(1),
            new ObservableValue(1),
            new ObservableValue(1),
            new ObservableValue(1)
        };
        private TopBlockerChart _topBlockerChart;
        private string[] _weekDayLabels;
        private double _weekDaySteps;

        public ChartValues<ObservableValue> WeekDayValues
        {
            get => _weekDayValues;
            set => SetProperty(ref _weekDayValues, value);
        }
        
        public TopBlockerChart TopBlockerChart
        {
            get => _topBlockerChart;
            set => SetProperty(ref _topBlockerChart, value);
        }
        
        public string[] WeekDayLabels
        {
            get => _weekDayLabels;
            set => SetProperty(ref _weekDayLabels, value);
        }

        public double WeekDaySteps
        {
            get => _weekDaySteps;
            set => SetProperty(ref _weekDaySteps, value);
        }

        public double TodayValue => WeekDayValues[WeekDayValues.Count - 1].Value;
        public double WeeklyValue => WeekDayValues.Sum(x => x.Value);
        public double YesterdayValue => WeekDayValues[WeekDayValues.Count - 2].Value;
        public bool ShowWeeklyChart
        {
            get => _showWeeklyChart;
            set => SetProperty(ref _showWeeklyChart, value);
        }
        
        public bool ShowTopBlockerChart
        {
            get => _showTopBlockerChart;
            set => SetProperty(ref _showTopBlockerChart, value);
        }
        
        public bool ShowTopBlockerChartEmptyState
        {
            get => _showTopBlockerChartEmptyState;
            set => SetProperty(ref _showTopBlockerChartEmptyState, value);
        }
        
        public bool ShowWeeklyChartEmptyState
        {
            get => _showWeeklyChartEmptyState;
            set => SetProperty(ref _showWeeklyChartEmptyState, value);
        }
        
        public int DeletableTrackerCount
        {
            get => _deletableTrackerCount;
            set => SetProperty(ref _deletableTrackerCount, value);
        }

        public TrackerChartViewModel(IAbLog log, ILanguage language, IAppResourceProvider appResourceProvider, CookieStatisticsService cookieStatisticsService) : 
            base(log)
        {
            _language = language;
            _appResourceProvider = appResourceProvider;
            _cookieStatisticsService = cookieStatisticsService;
        }
        
        public void UpdateTopBlockerChart(BrowserType? browserType = null)
        {
            // Sorted in descending order so that OrganizeTopBlockerList can take the first five; a
            // null result from the service stays null and yields an empty dictionary.
            var values = _cookieStatisticsService.GetCookieDeletionCountByDomain(browserType, false)?.ToList();
            var orderedValues = values?.OrderByDescending(x => x.Value)
                .ToList();
            

            var dict = OrganizeTopBlockerList(orderedValues);

            UpdateChart(dict);

            // The empty state shows only when no domain was found and the database also holds no
            // data. Checking the database may redraw the chart from that data.
            ShowTopBlockerChart = dict.Count > 0;
            ShowTopBlockerChartEmptyState = !ShowTopBlockerChart && UpdateChartEmptyState(browserType);
        }
        
        public void UpdateWeekDayValues(BrowserType? browserType = null)
        {
            var values = _cookieStatisticsService.GetCookieDeletionCountByDate(browserType, false);

            var daysOfTheWeek = OrganizeWeekDayValues(values);

            SetWeekDaySteps();
            SetWeekDayLabels(daysOfTheWeek);
            
            // These computed properties read points that changed in place, so their change
            // notifications are raised by hand.
            InvokePropertyChanged(nameof(TodayValue));
            InvokePropertyChanged(nameof(YesterdayValue));
            InvokePropertyChanged(nameof(WeeklyValue));

            ShowWeeklyChart = WeekDayValues.Any(e => e.Value > 0);
            ShowWeeklyChartEmptyState = !ShowWeeklyChart && UpdateChartEmptyState(browserType);
        }

        /// <summary>
        /// With no fetched data, this sets DeletableTrackerCount to 1 and returns true. Otherwise
        /// it sets the count to the number of fetched entries, ranks them by domain, redraws the
        /// top-blocker chart and returns false.
        /// </summary>
        private bool UpdateChartEmptyState(BrowserType? browserType)
        {
            var fetched = _cookieStatisticsService.FetchCookieDataFromDatabase(browserType);

            if (!fetched.Any())
            {
                DeletableTrackerCount = 1;
                return true;
            }
            
            DeletableTrackerCount = fetched.Count();
            var topBlocker = CookieStatisticsService.OrganizeDeletionCountByDomain(fetched)
                .OrderByDescending(x => x.Value).ToList();
            
            var list = OrganizeTopBlockerList(topBlocker);
            
            UpdateChart(list);

            return false;
        }

        private Dictionary<string, int> OrganizeTopBlockerList(List<KeyValuePair<string, int>> orderedList)
        {
            var dict = new Dictionary<string, int>();
            
            if (orderedList != null && orderedList.Count > 0)
            {
                // Keeps at most five entries. A list of three yields three; a list of eight keeps
                // its first five, which are the largest after the caller's sort.
                for (var i = 0; i < 5; i++)
                {
                    if (orderedList.Count <= i)
                        break;

                    dict.Add(orderedList[i].Key, orderedList[i].Value);
                }
            }
            else
            {
                Log.Info("TopBlockerChart couldn't be filled, because there are no data.");
            }

            return dict;
        }

        private void UpdateChart(Dictionary<string, int> values)
        {
            // The chart is created once, with the constant 119.0 and the horizontal bar gradient
            // from app resources; later calls only replace its data.
            if (TopBlockerChart == null)
            {
                var linearGradient = _appResourceProvider.TryFindResource("Chart.Bar.Gradient.Horizontal") as LinearGradientBrush;
                TopBlockerChart = new TopBlockerChart(119.0, linearGradient, values);
            }
            else
            {
                TopBlockerChart.UpdateChart(values);
            }
            
            // Each bar gets 38 units of height, so five domains give 190 and an empty dictionary
            // gives 0.
            TopBlockerChart.Height = 38 * values.Count;
        }

        private List<long> OrganizeWeekDayValues(Dictionary<string, int> values)
        {
            var daysOfTheWeek = new List<long>();
            try
            {
                if (values != null && values.Keys.Count > 0)
                {
                    // The dictionary keys are local-midnight tick counts as strings. One day is
                    // 864000000000 ticks, so subtracting 5184000000000 (six days) makes day 0 six
                    // days ago and day 6 today.
                    var timeOfToday = DateTimeProvider.Now.Date.Ticks;

                    for (long day = 0; day < 7; day++)
                    {
                        var dayInTicks = timeOfToday - 5184000000000 + 864000000000 * day;
                        // A day that has no key in the dictionary gets 0.
                        WeekDayValues[(int)day].Value = values.ContainsKey(dayInTicks.ToString()) ? values[dayInTicks.ToString()] : 0;
                        daysOfTheWeek.Add(dayInTicks);
                        Log?.Debug($"Day {day}: {new DateTime(dayInTicks, DateTimeKind.Local):yyyy-MM-dd} → Value: {WeekDayValues[(int)day].Value}");
                    }
                }
                else
                {
                    Log?.Info("Tracker chart dictionary is null or empty.");
                    for (long day = 0; day < 7; day++)
                    {
                        WeekDayValues[(int)day].Value = 0;
                        daysOfTheWeek.Add(DateTimeProvider.Now.Date.Ticks - 5184000000000 + 864000000000 * day);
                    }
                }
            }
            catch (Exception ex)
            {
                // If an exception occurs, the list may hold fewer than seven days, and any points
                // already written keep their new values.
                Log?.Error("Error when calculating tracker chart values", ex);
            }
            return daysOfTheWeek;
        }

        private void SetWeekDaySteps()
        {
            var min = 0;
            // For example, a maximum of 12 gives a step of 2.4. When all values are zero, the
            // maximum becomes 5 and the step 1.
            var max = WeekDayValues.Max(x => x.Value);
            max = max > 0 ? max : 5;
            
            WeekDaySteps = min < max ? max / _seperatorSteps : 0;
        }
        
        private void SetWeekDayLabels(List<long> daysOfTheWeek)
        {
            // The culture's array supplies seven slots, one for each chart day. Each slot is
            // overwritten with the upper-cased "ddd" text of its day, so the first label is six
            // days ago and the last is today.
            var labels = _language.SelectedLanguage.CultureInfo.DateTimeFormat.AbbreviatedDayNames;

            for (var i = 0; i < labels.Length; i++)
            {
                labels[i] = new DateTime(daysOfTheWeek[i], DateTimeKind.Local).ToString("ddd").ToUpper();
            }
                            
            WeekDayLabels = labels;
        }
    }
}
