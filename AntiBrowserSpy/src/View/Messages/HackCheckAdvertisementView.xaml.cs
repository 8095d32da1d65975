using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class HackCheckAdvertisementView
{
    public HackCheckAdvertisementView()
    {
        InitializeComponent();
    }
}
