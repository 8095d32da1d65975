/*
 * Computes a pixel GridLength for an expander row as (values[1] + height of the first ItemsControl
 * inside the ContentPresenter in values[0]) × values[2], e.g. 20 + 100 with factor 0.5 gives 60
 * px.
 */
using AlbeLix.Extensions.System.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AntiBrowserSpy.View.Converters
{
    /// <summary>
    /// Converter to scale the height of a list in an Expander by the number of entries
    /// </summary>
    [ValueConversion(typeof(double[]), typeof(GridLength))]
    public sealed class ExpanderWithItemsControlMultiplyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ContentPresenter presenter = values[0] as ContentPresenter;
            double controlHeight = 0;
            ItemsControl control;

            // Layout is forced so ActualHeight reflects the current items; if no ItemsControl is
            // found the list height counts as 0.
            if (presenter.TryFindFirstVisualChild<ItemsControl>(out control))
            {
                control.InvalidateMeasure();
                control.UpdateLayout();
                controlHeight = control.ActualHeight;
            }

            return new GridLength((((double)values[1] + controlHeight) * (double)values[2]), GridUnitType.Pixel);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
