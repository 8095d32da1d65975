/*
 * Shows a browser choice as a checkable user control: BrowserType selects the icon and Checked
 * holds the selection, both stored as dependency properties. Both share ReloadPropertiesCallback,
 * which raises PropertyChanged for Icon and Checked. Icon is computed through IconHelper on each
 * read and has no dependency property of its own, so this event is the only thing that tells
 * bindings it changed.
 */
using TorroVia.Core.Enums;
using AntiBrowserSpy.Commons.Helpers;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls
{
    public partial class BrowserSelectionCheckBox : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty BrowserTypeProperty =
            DependencyProperty.Register("BrowserType", typeof(BrowserType), typeof(BrowserSelectionCheckBox),
                new FrameworkPropertyMetadata(default(BrowserType), ReloadPropertiesCallback));

        /// <summary>
        /// Registered under the name "Checked" to match the CLR property, even though the field is
        /// called IsCheckedProperty, so XAML bindings must use Checked.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("Checked", typeof(bool), typeof(BrowserSelectionCheckBox),
                new FrameworkPropertyMetadata(false, ReloadPropertiesCallback));

        public BrowserSelectionCheckBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raises both names whatever changed, so a BrowserType change also makes bindings re-read
        /// Checked, and a Checked change also makes them re-read Icon.
        /// </summary>
        private void ReloadProperties()
        {
            OnPropertyChanged(nameof(Icon));
            OnPropertyChanged(nameof(Checked));
        }

        [Browsable(false)]
        [Category("Common")]
        public UserControl Icon => IconHelper.GetIconForBrowser(GetValue(BrowserTypeProperty) as BrowserType?);

        [Browsable(true)]
        [Category("Common")]
        public BrowserType BrowserType
        {
            get => (BrowserType)GetValue(BrowserTypeProperty);
            set => SetValue(BrowserTypeProperty, value);
        }

        [Browsable(true)]
        [Category("Common")]
        public bool Checked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        private static void ReloadPropertiesCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            (dObj as BrowserSelectionCheckBox)?.ReloadProperties();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string value)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(value));
        }
    }
}
