/*
 * Registers WPF attached properties so that XAML can set glyph content, docking, margin, size and
 * text style on any element without subclassing it. Each property is registered with a default
 * value. The static Get/Set pairs are the accessors the XAML parser and styles use to read and
 * write the value stored on the target object. This class only stores these values and nothing
 * here applies them to layout, so a control template or style must read them for them to have a
 * visible effect.
 */
using System.Windows;
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Extensions;

public static class ButtonManager
{
    #region Glyph attached properties definition

    /// <summary>
    /// GlyphTemplate is typed as object, so any content or template can be stored. The default null
    /// means no glyph is set.
    /// </summary>
    public static readonly DependencyProperty GlyphTemplateProperty = DependencyProperty.RegisterAttached("GlyphTemplate", typeof(object), typeof(ButtonManager), new PropertyMetadata(null));
    /// <summary>
    /// Until an element sets its own dock value, it reads Dock.Left.
    /// </summary>
    public static readonly DependencyProperty GlyphDockProperty = DependencyProperty.RegisterAttached("GlyphDock", typeof(Dock), typeof(ButtonManager), new PropertyMetadata(Dock.Left));
    /// <summary>
    /// The default is a uniform margin of 4 on every side, and that default value is shared by
    /// every element that does not set its own.
    /// </summary>
    public static readonly DependencyProperty GlyphMarginProperty = DependencyProperty.RegisterAttached("GlyphMargin", typeof(Thickness), typeof(ButtonManager), new PropertyMetadata(new Thickness(4)));
    /// <summary>
    /// Width and height both default to 12.0. The literal must be a double, because WPF rejects a
    /// default whose type differs from the registered property type.
    /// </summary>
    public static readonly DependencyProperty GlyphWidthProperty = DependencyProperty.RegisterAttached("GlyphWidth", typeof(double), typeof(ButtonManager), new PropertyMetadata(12.0));
    public static readonly DependencyProperty GlyphHeightProperty = DependencyProperty.RegisterAttached("GlyphHeight", typeof(double), typeof(ButtonManager), new PropertyMetadata(12.0));

    #endregion

    #region Text attached properties definition

    /// <summary>
    /// Holds a Style for the button text. It defaults to null, which means no style is supplied.
    /// </summary>
    public static readonly DependencyProperty TextStyleProperty = DependencyProperty.RegisterAttached("TextStyle", typeof(Style), typeof(ButtonManager), new PropertyMetadata(null));

    #endregion

    public static object GetGlyphTemplate(DependencyObject obj)
    {
        return obj.GetValue(GlyphTemplateProperty);
    }

    public static void SetGlyphTemplate(DependencyObject obj, object value)
    {
        obj.SetValue(GlyphTemplateProperty, value);
    }

    public static Dock GetGlyphDock(DependencyObject obj)
    {
        // The direct cast relies on SetValue having already rejected values that are not of the
        // registered Dock type.
        return (Dock)obj.GetValue(GlyphDockProperty);
    }

    public static void SetGlyphDock(DependencyObject obj, Dock value)
    {
        obj.SetValue(GlyphDockProperty, value);
    }

    public static Thickness GetGlyphMargin(DependencyObject obj)
    {
        return (Thickness)obj.GetValue(GlyphMarginProperty);
    }

    public static void SetGlyphMargin(DependencyObject obj, Thickness value)
    {
        obj.SetValue(GlyphMarginProperty, value);
    }

    public static double GetGlyphWidth(DependencyObject obj)
    {
        return (double)obj.GetValue(GlyphWidthProperty);
    }

    public static void SetGlyphWidth(DependencyObject obj, double value)
    {
        obj.SetValue(GlyphWidthProperty, value);
    }

    public static double GetGlyphHeight(DependencyObject obj)
    {
        return (double)obj.GetValue(GlyphHeightProperty);
    }

    public static void SetGlyphHeight(DependencyObject obj, double value)
    {
        obj.SetValue(GlyphHeightProperty, value);
    }

    public static Style GetTextStyle(DependencyObject obj)
    {
        return (Style)obj.GetValue(TextStyleProperty);
    }

    public static void SetTextStyle(DependencyObject obj, Style value)
    {
        obj.SetValue(TextStyleProperty, value);
    }
}
