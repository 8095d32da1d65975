/*
 * WPF user control that adds no logic beyond loading its XAML markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaktionslogik für PasswordIcon.xaml
    /// </summary>
    public partial class PasswordIcon : UserControl
    {
        public PasswordIcon()
        {
            // Builds the content declared in XAML; skipping it renders an empty control.
            InitializeComponent();
        }
    }
}
