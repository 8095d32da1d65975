using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaction logic for ExtensionGalleryView.xaml
    /// </summary>
    public partial class ExtensionGalleryView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the view from its XAML, so it must run before anything uses
        /// it.
        /// </summary>
        public ExtensionGalleryView()
        {
            InitializeComponent();
        }
    }
}
