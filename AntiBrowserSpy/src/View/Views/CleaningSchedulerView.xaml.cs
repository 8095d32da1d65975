/*
 * WPF user control code-behind; its constructor loads the XAML markup and adds no further
 * behaviour.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaktionslogik für CleaningSchedulerView.xaml
    /// </summary>
    public partial class CleaningSchedulerView : UserControl
    {
        public CleaningSchedulerView()
        {
            InitializeComponent();
        }
    }
}
