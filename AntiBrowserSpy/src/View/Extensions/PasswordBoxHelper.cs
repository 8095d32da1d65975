using System.Windows;
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Extensions;

/// <summary>
/// Attached property that binds a PasswordBox's password, which PasswordBox itself does not
/// expose as a dependency property, two-way to a view model's string.
/// </summary>
public static class PasswordBoxHelper
{
    public static readonly DependencyProperty PasswordProperty =
        DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxHelper),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

    /// <summary>
    /// One class handler serves every PasswordBox, so typing is passed on even when the bound value
    /// never changed and the property-changed callback has not run yet.
    /// </summary>
    static PasswordBoxHelper()
    {
        EventManager.RegisterClassHandler(typeof(PasswordBox), PasswordBox.PasswordChangedEvent, new RoutedEventHandler(OnPasswordBoxPasswordChanged));
    }

    public static string GetPassword(DependencyObject obj)
    {
        return (string)obj.GetValue(PasswordProperty);
    }

    public static void SetPassword(DependencyObject obj, string value)
    {
        obj.SetValue(PasswordProperty, value);
    }

    private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var password = (string)e.NewValue ?? string.Empty;
        if (d is PasswordBox passwordBox && passwordBox.Password != password)
            passwordBox.Password = password;
    }

    /// <summary>
    /// Only boxes that use the attached property write back; a box without it keeps its password
    /// to itself.
    /// </summary>
    private static void OnPasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
    {
        var passwordBox = (PasswordBox)sender;
        if (passwordBox.ReadLocalValue(PasswordProperty) != DependencyProperty.UnsetValue && GetPassword(passwordBox) != passwordBox.Password)
            passwordBox.SetCurrentValue(PasswordProperty, passwordBox.Password);
    }
}
