/*
 * Code-behind for a WPF user control, holding no logic beyond loading its markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    ///     Interaction logic for RecommendationCleaningListView.xaml
    /// </summary>
    public partial class RecommendationCleaningListView : UserControl
    {
        public RecommendationCleaningListView()
        {
            // Builds the elements declared in the XAML; skipping it leaves the control empty.
            InitializeComponent();
        }
    }
}
