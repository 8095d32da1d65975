/*
 * Chart model that turns a name-to-count dictionary into two LiveCharts row series. The bars are
 * scaled so the largest count spans the given width, and a black track series adds one full-width
 * row per entry. Assigning Values, in the constructor or through UpdateChart, rebuilds both series
 * and raises change notifications. Only the counts are plotted; the keys stay in Values.
 */
using AlbeLix.Extensions;
using AlbeLix.Extensions.System.ComponentModel;
using LiveCharts;
using LiveCharts.Wpf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace AntiBrowserSpy.Model
{
    public sealed class TopBlockerChart : INotifyPropertyChanged
    {
        private readonly double _width;
        private readonly LinearGradientBrush _brush;
        private int _height;
        private Dictionary<string, int> _values = new Dictionary<string, int>();
        private SeriesCollection? _series;
        private SeriesCollection? _trackSeries;

        public SeriesCollection? Series
        {
            get => _series;
            set => this.SetProperty(ref _series, value, PropertyChanged);
        }

        public SeriesCollection? TrackSeries
        {
            get => _trackSeries;
            set => this.SetProperty(ref _trackSeries, value, PropertyChanged);
        }

        public LinearGradientBrush Brush { get; }

        public Dictionary<string, int> Values
        {
            get => _values;
            set
            {
                _values = value;
                // Counts are sorted ascending into a new array, which GenerateRowCollection then
                // scales in place without touching the dictionary.
                var sortedCounts = _values
                    .Values
                    .OrderBy(x => x)
                    .ToArray();

                Series = GenerateRowCollection(sortedCounts);
                TrackSeries = GenerateTrackCollection(sortedCounts.Length);
                // Raised only after both series are replaced, so listeners see the new series.
                this.InvokePropertyChanged(PropertyChanged);
            }
        }

        public int Height
        {
            get => _height;
            set => this.SetProperty(ref _height, value, PropertyChanged);
        }

        public TopBlockerChart(double width, LinearGradientBrush brush, Dictionary<string, int> values)
        {
            _width = width;
            _brush = brush;
            Values = values;
        }

        public void UpdateChart(Dictionary<string, int> values)
        {
            // The descending order changes only the dictionary's enumeration order; the setter
            // sorts the counts ascending for plotting.
            var newValue = values
                .OrderByDescending(x => x.Value)
                .ToDictionary(x => x.Key, x => x.Value);
            Values = newValue;
        }

        private SeriesCollection? GenerateRowCollection(int[] values)
        {
            // An empty input or all-zero counts use 1, because Max throws on an empty sequence
            // and a zero maximum cannot be a divisor.
            var maxValue = values.Any() ? values.Max(x => x) : 1;
            if (maxValue == 0) maxValue = 1;
            // With width 200 and counts {5, 10, 20}, the factor is 10 and the bars become 50, 100
            // and 200.
            var factor = _width / maxValue;
            
            for (int i = 0; i < values.Length; i++)
            {
                // The cast truncates: width 10 and counts {1, 4} give factor 2.5 and bars 2 and
                // 10.
                values[i] = (int)(values[i] * factor);
            }

            var originalSeries = new RoundedStackedRowSeries
            {
                Fill = _brush,
                StackMode = StackMode.Values,
                DataLabels = false,
                Values = new ChartValues<int>(values),
                MaxRowHeight = 8
            };

            return new SeriesCollection
            {
                originalSeries
            };
        }

        private SeriesCollection GenerateTrackCollection(int count)
        {
            var trackSeries = new RoundedStackedRowSeries
            {
                Fill = Brushes.Black,
                StackMode = StackMode.Values,
                DataLabels = false,
                Values = new ChartValues<int>(Enumerable.Repeat((int)_width, count)),
                MaxRowHeight = 8
            };
            var trackCollection = new SeriesCollection
            {
                trackSeries
            };

            return trackCollection;
        }

        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
