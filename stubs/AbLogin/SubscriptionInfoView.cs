// Stand-in for the maker's AbLogin subscription page (not served by any registry): a plain page that
// shows what the licence service reports, the edition and its days of licence. No sign-in, no
// purchase. The page that shows it hands it the licence service's answers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AbLogin.View
{
    public class SubscriptionInfoView : UserControl
    {
        public static readonly DependencyProperty ApplicationTypeProperty =
            DependencyProperty.Register(nameof(ApplicationType), typeof(object), typeof(SubscriptionInfoView));

        public static readonly DependencyProperty DaysUntilLicenseExpiresProperty =
            DependencyProperty.Register(nameof(DaysUntilLicenseExpires), typeof(int), typeof(SubscriptionInfoView));

        public object ApplicationType
        {
            get => GetValue(ApplicationTypeProperty);
            set => SetValue(ApplicationTypeProperty, value);
        }

        public int DaysUntilLicenseExpires
        {
            get => (int)GetValue(DaysUntilLicenseExpiresProperty);
            set => SetValue(DaysUntilLicenseExpiresProperty, value);
        }

        public SubscriptionInfoView()
        {
            var panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(Line(ApplicationTypeProperty, "Edition: {0}"));
            panel.Children.Add(Line(DaysUntilLicenseExpiresProperty, "Days of licence: {0}"));
            Content = panel;
        }

        private TextBlock Line(DependencyProperty property, string format)
        {
            var line = new TextBlock { Margin = new Thickness(0, 0, 0, 8) };
            line.SetBinding(TextBlock.TextProperty, new Binding(property.Name) { Source = this, StringFormat = format });
            return line;
        }
    }
}
