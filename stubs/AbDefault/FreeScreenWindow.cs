// Stand-in for the maker's AbDefault library (not served by any registry): a plain window listing the
// features of the full version.
using System.Windows;
using System.Windows.Controls;
using AbDefault.Model.FreeScreen;
using AbLog.Commons.Interfaces;

namespace AbDefault.View.Controls.FreeScreen
{
    public class FreeScreenWindow : Window
    {
        public FreeScreenWindow(FreeScreenParameter parameter, IAbLog log)
        {
            Title = parameter.AppInformation?.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var panel = new StackPanel { Margin = new Thickness(20), MaxWidth = 480 };
            AddFeature(panel, parameter, parameter.Feature1Key, parameter.Feature1DescriptionKey);
            AddFeature(panel, parameter, parameter.Feature2Key, parameter.Feature2DescriptionKey);
            AddFeature(panel, parameter, parameter.Feature3Key, parameter.Feature3DescriptionKey);
            AddFeature(panel, parameter, parameter.Feature4Key, parameter.Feature4DescriptionKey);
            panel.Children.Add(new Button { Content = "OK", IsCancel = true, IsDefault = true, MinWidth = 80, HorizontalAlignment = HorizontalAlignment.Right });
            Content = panel;
            log?.Info($"Feature screen shown for {parameter.AppInformation?.AppName}.");
        }

        private static void AddFeature(Panel panel, FreeScreenParameter parameter, string key, string descriptionKey)
        {
            if (string.IsNullOrEmpty(key)) return;

            panel.Children.Add(new TextBlock { Text = parameter.Language?.GetTranslation(key) ?? key, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new TextBlock
            {
                Text = parameter.Language?.GetTranslation(descriptionKey) ?? descriptionKey,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 0, 0, 12)
            });
        }
    }
}
