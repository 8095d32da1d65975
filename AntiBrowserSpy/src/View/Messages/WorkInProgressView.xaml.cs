using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class WorkInProgressView
{
    public WorkInProgressView()
    {
        InitializeComponent();
    }
}
