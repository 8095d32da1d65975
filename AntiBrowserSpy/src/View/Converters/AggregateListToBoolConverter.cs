/*
 * Turns a bound collection into a boolean that is true when at least one item reports that
 * interaction is needed; converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AntiBrowserSpy.ViewModel.ViewModels.Interfaces;

namespace AntiBrowserSpy.View.Converters;

[ValueConversion(typeof(bool), typeof(IEnumerable<IHasInteractionNeededProperty>))]
public class AggregateListToBoolConverter : IValueConverter
{
    #region Public Methods and Operators

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Null, a value of another type, or an empty collection all give false; Any stops at the
        // first item whose InteractionNeeded is true.
        return value is IEnumerable<IHasInteractionNeededProperty> a && a.Any(miv => miv.InteractionNeeded);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    #endregion
}
