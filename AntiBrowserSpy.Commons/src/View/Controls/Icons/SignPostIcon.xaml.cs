using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaction logic for SignPostIcon.xaml
    /// </summary>
    public partial class SignPostIcon : UserControl
    {
        public SignPostIcon()
        {
            // Loads the single path, which is the whole content of this control.
            InitializeComponent();
        }
    }
}
