/*
 * A Grid that records whether the pointer is over it in its own settable IsMouseOver dependency
 * property. It sets the property true on mouse enter and false on mouse leave, so styles and
 * triggers can react to hover on a panel.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AntiBrowserSpy.View.Controls
{
    public class MenuGrid : Grid
    {
        public MenuGrid() : base()
        {
            // Setting it here gives the property a local value, which outranks any style setter
            // for IsMouseOver.
            IsMouseOver = false;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            IsMouseOver = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            IsMouseOver = false;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Hides the inherited read-only UIElement.IsMouseOver, so code and bindings that go
        /// through MenuGrid see this registered property instead.
        /// </summary>
        [Browsable(true)]
        [Category("MenuGrid")]
        public bool IsMouseOver
        {
            get => (bool)GetValue(IsMouseOverProperty);
            set => SetValue(IsMouseOverProperty, value);
        }

        public static readonly DependencyProperty IsMouseOverProperty = DependencyProperty.Register(
            name: "IsMouseOver",
            propertyType: typeof(bool),
            ownerType: typeof(MenuGrid),
            typeMetadata: new PropertyMetadata(defaultValue: false)
        );
    }
}
