/*
 * Picks an icon brush from the application's resources, using the binding parameter as the
 * resource key. The bound value itself is ignored. When the app variant is unpaid, the alert icon
 * replaces whatever key was asked for.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using AlbeLix.Interfaces;
using AntiBrowserSpy.Commons.Services;

namespace AntiBrowserSpy.View.Converters;

public sealed class PurposeToIconBrushConverter : IValueConverter
{
    private readonly IAppResourceProvider _appResourceProvider;
    private readonly IAppVariantInfoProvider _appVariantInfoProvider;

    public PurposeToIconBrushConverter(IAppResourceProvider appResourceProvider,
        IAppVariantInfoProvider appVariantInfoProvider)
    {
        _appResourceProvider = appResourceProvider;
        _appVariantInfoProvider = appVariantInfoProvider;
    }

    /// <inheritdoc />
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null or non-string parameter falls back to the check icon.
        var iconName = parameter as string ?? "Icon.Check";
        if (_appVariantInfoProvider.IsUnpaid)
            iconName = "Icon.Alert";
        // A resource that is not a Brush yields null.
        return _appResourceProvider.FindResource(iconName!) as Brush;
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
