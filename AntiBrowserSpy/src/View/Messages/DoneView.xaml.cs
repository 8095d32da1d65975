/*
 * Code-behind for the done message view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class DoneView
{
    public DoneView()
    {
        InitializeComponent();
    }
}
