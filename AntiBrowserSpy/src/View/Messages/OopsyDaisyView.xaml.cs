/*
 * Code-behind for this UserControl message view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class OopsyDaisyView : UserControl
{
    public OopsyDaisyView()
    {
        InitializeComponent();
    }
}
