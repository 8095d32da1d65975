/*
 * WPF user control code-behind that loads its XAML layout and exposes a bindable busy flag.
 */
using System.Windows;
using System.Windows.Controls;


namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaktionslogik für ExtensionWizardPageView.xaml
    /// </summary>
    public partial class ExtensionWizardPageView : UserControl
    {
        public static readonly DependencyProperty ActionIsBusyProperty =
        DependencyProperty.Register("ActionIsBusy", typeof(bool), typeof(ExtensionWizardPageView), new PropertyMetadata(false));

        public ExtensionWizardPageView()
        {
            InitializeComponent();
            // Binds ActionIsBusy to the same-named property of the DataContext, so the flag
            // follows that object's busy state.
            this.SetBinding(ActionIsBusyProperty, "ActionIsBusy");
        }
    }
}
