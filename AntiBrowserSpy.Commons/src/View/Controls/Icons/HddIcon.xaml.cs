using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaction logic for HddIcon.xaml
    /// </summary>
    public partial class HddIcon : UserControl
    {
        public HddIcon()
        {
            // Builds the nine disk paths from XAML; keep it first in the constructor.
            InitializeComponent();
        }
    }
}
