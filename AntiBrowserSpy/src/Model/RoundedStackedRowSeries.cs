/*
 * Stacked row series for LiveCharts that rounds the corners of each bar. It looks up the
 * RowPointView type and its Rectangle property by reflection once, and after the base builds each
 * point view it sets both radii on that rectangle.
 */
using System.Reflection;
using System.Windows.Shapes;
using LiveCharts;
using LiveCharts.Definitions.Points;
using LiveCharts.Defaults;
using LiveCharts.Wpf;

namespace AntiBrowserSpy.Model
{
    public sealed class RoundedStackedRowSeries : StackedRowSeries
    {
        private static readonly PropertyInfo? _rectangleProperty = typeof(StackedRowSeries).Assembly.GetType("LiveCharts.Wpf.Points.RowPointView")?.GetProperty("Rectangle");

        private const double _cornerRadius = 4.0;

        internal static bool IsRoundingSupported =>
            _rectangleProperty is { CanRead: true } && typeof(Rectangle).IsAssignableFrom(_rectangleProperty.PropertyType);

        public override IChartPointView GetPointView(ChartPoint point, string? label)
        {
            var pointView = base.GetPointView(point, label);
            // If the type or property is missing, or the value is not a Rectangle, the view is
            // returned unrounded instead of throwing.
            if (_rectangleProperty?.GetValue(pointView) is Rectangle rectangle)
            {
                rectangle.RadiusX = _cornerRadius;
                rectangle.RadiusY = _cornerRadius;
            }

            return pointView;
        }
    }
}
