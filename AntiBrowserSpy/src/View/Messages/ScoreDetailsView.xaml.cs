using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class ScoreDetailsView
{
    public ScoreDetailsView()
    {
        InitializeComponent();
    }
}
