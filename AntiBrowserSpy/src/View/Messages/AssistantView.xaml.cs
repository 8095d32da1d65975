/*
 * Code-behind for the assistant message view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class AssistantView
{
    public AssistantView()
    {
        InitializeComponent();
    }
}
