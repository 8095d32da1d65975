using System.Windows;
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls
{
    /// <summary>
    /// AntiBrowserSpy Control to show a browser or any other program is active (eg. browser & lastpass)
    /// </summary>
    public partial class ActiveOverlay : UserControl
    {
        /// <summary>
        /// Holds only the named text blocks, which are filled from outside.
        /// </summary>
        public ActiveOverlay()
        {
            InitializeComponent();
        }
    }
}
