/*
 * Declares three attached properties that XAML can set on an element: a glyph DataTemplate, a
 * style for the glyph and a style for the caption. All three default to null, and the class only
 * stores the values; styles or templates that read them decide how they are shown.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlbeLix.Helpers
{
    public static class GlyphManager
    {
        /// <summary>
        /// Registering with GlyphManager as owner is what makes the property usable in XAML as
        /// GlyphManager.Glyph.
        /// </summary>
        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.RegisterAttached("Glyph", typeof(DataTemplate), typeof(GlyphManager), new PropertyMetadata(null));

        /// <summary>
        /// The attribute limits designer listing to Controls, but the getter works on any
        /// DependencyObject; a null obj throws.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static DataTemplate GetGlyph(DependencyObject obj) => (DataTemplate)obj.GetValue(GlyphProperty);

        public static void SetGlyph(DependencyObject obj, DataTemplate value) => obj.SetValue(GlyphProperty, value);

        public static readonly DependencyProperty GlyphStyleProperty =
            DependencyProperty.RegisterAttached("GlyphStyle", typeof(Style), typeof(GlyphManager), new PropertyMetadata(null));

        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static Style GetGlyphStyle(DependencyObject obj) => (Style)obj.GetValue(GlyphStyleProperty);

        public static void SetGlyphStyle(DependencyObject obj, Style value) => obj.SetValue(GlyphStyleProperty, value);

        public static readonly DependencyProperty CaptionStyleProperty =
            DependencyProperty.RegisterAttached("CaptionStyle", typeof(Style), typeof(GlyphManager), new PropertyMetadata(null));

        [AttachedPropertyBrowsableForType(typeof(Control))]
        public static Style GetCaptionStyle(DependencyObject obj) => (Style)obj.GetValue(CaptionStyleProperty);

        public static void SetCaptionStyle(DependencyObject obj, Style value) => obj.SetValue(CaptionStyleProperty, value);
    }
}
