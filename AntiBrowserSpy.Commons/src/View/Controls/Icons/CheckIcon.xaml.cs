/*
 * Code-behind for a WPF user control that adds two brush dependency properties, Color and
 * MouseOverColor, both defaulting to null, for its markup and callers to set.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    public partial class CheckIcon : UserControl
    {
        /// <summary>
        /// Category and Browsable list this property under Common in the designer.
        /// </summary>
        [Category("Common")]
        [Browsable(true)]
        public Brush Color
        {
            get => (Brush)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        [Category("Common")]
        [Browsable(true)]
        public Brush MouseOverColor
        {
            get => (Brush)GetValue(MouseOverColorProperty);
            set => SetValue(MouseOverColorProperty, value);
        }

        /// <summary>
        /// XAML and bindings call SetValue directly, so any logic added to the wrapper setters
        /// would be skipped.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(nameof(Color), typeof(Brush), typeof(CheckIcon), new UIPropertyMetadata(null));
        public static readonly DependencyProperty MouseOverColorProperty = DependencyProperty.Register(nameof(MouseOverColor), typeof(Brush), typeof(CheckIcon), new UIPropertyMetadata(null));

        public CheckIcon()
            => InitializeComponent();
    }
}
