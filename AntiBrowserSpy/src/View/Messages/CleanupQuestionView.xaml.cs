/*
 * Code-behind for the cleanup question view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class CleanupQuestionView
{
    public CleanupQuestionView()
    {
        InitializeComponent();
    }
}
