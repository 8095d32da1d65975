using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons.Menu
{
    /// <summary>
    /// Interaction logic for BackupIcon.xaml
    /// </summary>
    public partial class BackupIcon : UserControl
    {
        public BackupIcon()
        {
            // Creates the seven menu backup paths; named fields are assigned only here.
            InitializeComponent();
        }
    }
}
