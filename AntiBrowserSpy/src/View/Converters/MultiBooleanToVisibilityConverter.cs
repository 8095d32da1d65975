/*
 * Combines several bound values into one visibility, shown only when none of them is a false
 * boolean. A string parameter adjusts the result: flags can pick Hidden over Collapsed, hide on an
 * empty array, or invert. The result is ScrollBarVisibility when the binding target asks for that
 * type.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AntiBrowserSpy.View.Converters;

[ValueConversion(typeof(bool), typeof(bool))]
public sealed class MultiBooleanToVisibilityConverter : IMultiValueConverter
{
    /// <summary>
    /// Starts as Collapsed, and a HIDDEN flag switches it to Hidden; it is kept on the instance, so
    /// it stays Hidden for later calls on the same converter.
    /// </summary>
    private Visibility _noVisibility = Visibility.Collapsed;


    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            // In the designer, or if the design-mode check throws, everything is shown so the
            // layout can be seen.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject())) return Visibility.Visible;
        }
        catch
        {
            return Visibility.Visible;
        }

        string? param = null;

        if (parameter is not null)
        {
            // Flags are matched case-insensitively by substring, so one parameter such as
            // "hidden,invert" turns on both flags.
            param = parameter.ToString()!.ToUpper();
            if (param.Contains("HIDDEN"))
                _noVisibility = Visibility.Hidden;

            // We can use the NullInvisible parameter flag to
            // tell us whether the visibility should 
            // be collapsed if the values array is empty
            if (values.Length == 0 && param.Contains("NULLINVISIBLE")) return _noVisibility;
        }

        // If values is empty, return visible by default.
        if (values.Length == 0) return Visibility.Visible;

        var visible = true;

        // Values that are not booleans are ignored, so [true, "x", false] gives not visible and
        // [true, null] gives visible.
        foreach (var obj in values)
            if (obj is bool b && !b)
            {
                visible = false;
                break;
            }

        if (param is not null)
            if (param.Contains("INVERT") || param.Contains("INVERSE"))
                visible = !visible;

        // For scroll bars, hidden maps to ScrollBarVisibility.Hidden and visible to Auto, not
        // Visible.
        if (targetType == typeof(ScrollBarVisibility))
            return visible ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden;

        return visible ? Visibility.Visible : _noVisibility;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
