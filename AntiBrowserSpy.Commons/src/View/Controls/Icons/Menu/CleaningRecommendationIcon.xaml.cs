/*
 * Code-behind for a WPF user control, whose constructor loads the content defined in XAML by
 * calling InitializeComponent.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons.Menu
{
    /// <summary>
    /// Interaction logic for CleaningRecommendationIcon.xaml
    /// </summary>
    public partial class CleaningRecommendationIcon : UserControl
    {
        public CleaningRecommendationIcon()
        {
            this.InitializeComponent();
        }
    }
}
