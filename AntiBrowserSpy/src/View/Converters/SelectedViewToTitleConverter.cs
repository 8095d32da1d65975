/*
 * Builds a localized title from the name of the selected view by looking up a matching resource
 * key.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AlbeLix.Interfaces;

namespace AntiBrowserSpy.View.Converters;

[ValueConversion(
    typeof(string),
    typeof(string))]
public sealed class SelectedViewToTitleConverter : IValueConverter
{
    private readonly IAppResourceProvider _appResourceProvider;

    public SelectedViewToTitleConverter(IAppResourceProvider appResourceProvider)
    {
        _appResourceProvider = appResourceProvider;
    }
    /// <inheritdoc />
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Every "View" substring is removed, so "SettingsView" becomes "Settings" and the key is
        // "AntiBrowserSpy.Settings.Title". A null value throws here.
        var messageKey = ((string)value).Replace("View", "");
        return _appResourceProvider.TryFindResource($"AntiBrowserSpy.{messageKey}.Title");
    }

    /// <inheritdoc />
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
