/*
 * Registers a bool attached property that marks any WPF element as a pro feature. It defaults to
 * false, and its Get/Set pair is the accessor XAML and styles use to read or assign the flag.
 */
using System.Windows;

namespace AntiBrowserSpy.Commons.View.Extensions;

public static class ProBadgeManager
{
    #region IsProFeature Property

    public static readonly DependencyProperty IsProFeatureProperty =
        DependencyProperty.RegisterAttached(
            "IsProFeature",
            typeof(bool),
            typeof(ProBadgeManager),
            new PropertyMetadata(false));

    public static bool GetIsProFeature(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsProFeatureProperty);
    }

    public static void SetIsProFeature(DependencyObject obj, bool value)
    {
        obj.SetValue(IsProFeatureProperty, value);
    }

    #endregion
}
