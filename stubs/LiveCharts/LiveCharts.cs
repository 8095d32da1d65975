// Stand-in for the LiveCharts package (version 0, not served by any registry): the chart data types
// the dashboard fills; nothing here draws a chart.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using LiveCharts.Definitions.Series;

namespace LiveCharts
{
    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }

    public class ChartValues<T> : ObservableCollection<T>
    {
        public ChartValues()
        {
        }

        public ChartValues(IEnumerable<T> values) : base(values)
        {
        }
    }

    public enum StackMode
    {
        Values,
        Percentage
    }

    /// <summary>
    /// One drawn value of a series.
    /// </summary>
    public class ChartPoint
    {
    }
}

namespace LiveCharts.Defaults
{
    /// <summary>
    /// A chart value that tells its bindings when it changes.
    /// </summary>
    public class ObservableValue : INotifyPropertyChanged
    {
        private double _value;

        public ObservableValue(double value)
        {
            _value = value;
        }

        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

namespace LiveCharts.Definitions.Points
{
    public interface IChartPointView
    {
    }
}

namespace LiveCharts.Definitions.Series
{
    public interface ISeriesView
    {
    }
}
