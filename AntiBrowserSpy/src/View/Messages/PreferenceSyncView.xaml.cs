using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class PreferenceSyncView
{
    public PreferenceSyncView()
    {
        InitializeComponent();
    }
}
