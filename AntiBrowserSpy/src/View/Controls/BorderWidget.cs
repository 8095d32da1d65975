/*
 * Wraps content in a control that exposes a title, a switch to show that title, a padding and a
 * content slot as dependency properties, so a style or template can bind to them. The class has no
 * behaviour of its own, and each CLR property only forwards to GetValue and SetValue on its
 * registered field.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls
{
    public sealed class BorderWidget : ContentControl
    {
        [Browsable(true)]
        [Category("Custom")]
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        [Browsable(true)]
        [Category("Custom")]
        public bool ShowTitle
        {
            get => (bool)GetValue(ShowTitleProperty);
            set => SetValue(ShowTitleProperty, value);
        }

        [Browsable(true)]
        [Category("Custom")]
        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }
        
        /// <summary>
        /// The new modifier hides ContentControl.Content. Code typed as BorderWidget reads and
        /// writes the separate ContentProperty below, while code that holds the control as a
        /// ContentControl reaches the inherited property instead.
        /// </summary>
        [Browsable(true)]
        [Category("Custom")]
        public new object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(name: "Title", propertyType: typeof(string), ownerType: typeof(BorderWidget));

        /// <summary>
        /// Defaults to true, so the title is shown unless a caller sets false.
        /// </summary>
        public static readonly DependencyProperty ShowTitleProperty =
            DependencyProperty.Register(name: "ShowTitle", propertyType: typeof(bool), ownerType: typeof(BorderWidget), typeMetadata: new UIPropertyMetadata(defaultValue: true));

        /// <summary>
        /// Registered with BorderWidget as owner, so this is its own property rather than
        /// Control.Padding, and it starts at 20 on every side.
        /// </summary>
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register(
            name: "Padding",
            propertyType: typeof(Thickness),
            ownerType: typeof(BorderWidget),
            typeMetadata: new UIPropertyMetadata(defaultValue: new Thickness(uniformLength: 20))
        );

        public static new readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            name: "Content",
            propertyType: typeof(object),
            ownerType: typeof(BorderWidget)
        );
    }
}
