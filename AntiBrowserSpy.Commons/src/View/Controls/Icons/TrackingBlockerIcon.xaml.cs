using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons {

	/// <summary>
	/// Interaction logic for TrackingBlockerIcon.xaml
	/// </summary>
	public partial class TrackingBlockerIcon : UserControl {

		public TrackingBlockerIcon() {
			// Builds the icon canvas from XAML and assigns its named Path fields.
			InitializeComponent();
		}

	}

}
