namespace AntiBrowserSpy.View.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// InitializeComponent loads the XAML markup, so it must run before any code touches named
        /// elements of the window.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
