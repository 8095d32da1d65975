using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class OptimizeBrowserView
{
    public OptimizeBrowserView()
    {
        InitializeComponent();
    }
}
