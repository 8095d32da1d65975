/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls
{
    public partial class CleaningDescriptionControl : UserControl
    {
        public CleaningDescriptionControl()
        {
            InitializeComponent();
        } 
    }
}
