using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons {

	/// <summary>
	/// Interaction logic for SocialNetworkIcon.xaml
	/// </summary>
	public partial class SocialNetworkIcon : UserControl {

		public SocialNetworkIcon() {
			// Loads the XAML layout; named parts stay null until this runs.
			InitializeComponent();
		}

	}

}
