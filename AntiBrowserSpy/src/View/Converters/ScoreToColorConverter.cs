/*
 * Maps a numeric score to one of three foreground brushes held in the application's resources.
 * Outside the designer, any failure, such as a missing value, falls back to white.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using AlbeLix.Interfaces;

namespace AntiBrowserSpy.View.Converters;

[ValueConversion(typeof(double), typeof(Brush))]
public sealed class ScoreToColorConverter : IValueConverter
{
    private readonly IAppResourceProvider _appResourceProvider;

    public ScoreToColorConverter(IAppResourceProvider appResourceProvider)
    {
        _appResourceProvider = appResourceProvider;
    }

    #region Public Methods and Operators

    public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        // Reads the default of the design-mode property registered for DependencyObject; when it
        // is true, white is returned without touching the resource provider.
        if ((bool)DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty,
                typeof(DependencyObject)).Metadata.DefaultValue) return Brushes.White;

        try
        {
            // The unboxing cast needs a boxed double, so null or a boxed int throws and ends in
            // white. For example, 74 gives Score.74, 80 or 99 give Score.99, and 99.5 or 120 give
            // Score.100.
            var score = (double)value!;
            if (score <= 74) return _appResourceProvider.FindResource("Score.74.Foreground") as Brush;
            if (score <= 99) return _appResourceProvider.FindResource("Score.99.Foreground") as Brush;
            return _appResourceProvider.FindResource("Score.100.Foreground") as Brush;
        }
        catch
        {
            return Brushes.White;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    #endregion
}
