using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    ///     Interaction logic for ScheduledTaskView.xaml
    /// </summary>
    public partial class ScheduledTaskView : UserControl
    {
        /// <summary>
        /// Named XAML elements stay null until the InitializeComponent call below has run.
        /// </summary>
        public ScheduledTaskView()
        {
            InitializeComponent();
        }
    }
}
