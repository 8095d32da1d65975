// Stand-in for the LiveCharts.Wpf package (version 0, not served by any registry): the row series the
// dashboard configures; it holds its settings and values and draws nothing.
using System.Collections;
using System.Windows.Media;
using LiveCharts.Definitions.Points;
using LiveCharts.Definitions.Series;

namespace LiveCharts.Wpf
{
    public class StackedRowSeries : ISeriesView
    {
        public Brush Fill { get; set; }

        public StackMode StackMode { get; set; }

        public bool DataLabels { get; set; }

        public IList Values { get; set; }

        public double MaxRowHeight { get; set; }

        /// <summary>
        /// The view that would draw the point; without chart rendering there is none.
        /// </summary>
        public virtual IChartPointView GetPointView(ChartPoint point, string label) => null;
    }
}
