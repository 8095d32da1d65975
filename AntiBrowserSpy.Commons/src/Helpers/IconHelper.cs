/*
 * Creates WPF icon controls for browser types and for message and status screens, and sets the
 * size or brushes on some of them before returning them. Every method except GetBrowserGraphic
 * returns a newly created control, so each result can be placed in the visual tree on its own.
 * GetGuardIcon and GetBrowserGraphic read application resources through Application.Current, so
 * they need a running WPF Application.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TorroVia.Core.Enums;
using AntiBrowserSpy.Commons.View.Controls.Icons;
using System;

namespace AntiBrowserSpy.Commons.Helpers
{
    public static class IconHelper
    {
        /// <summary>
        /// A null browser type returns the combined AllBrowserIcon, while a value with no case
        /// throws ArgumentException instead of returning a fallback.
        /// </summary>
        public static UserControl GetIconForBrowser(BrowserType? browserType)
        {
            if (browserType.HasValue)
            {
                switch (browserType)
                {
                    case BrowserType.Chrome:
                        return new ChromeIcon();

                    case BrowserType.Firefox:
                        return new FirefoxIcon();

                    case BrowserType.Edge:
                        return new EdgeIcon();

                    case BrowserType.Opera:
                        return new OperaIcon();

                    case BrowserType.Brave:
                        return new BraveIcon();
                    case BrowserType.TOnline:
                        return new TOnlineIcon();
                    case BrowserType.Vivaldi:
                        return new VivaldiIcon();

                    default:
                        throw new ArgumentException($"Invalid BrowserType ({browserType}) value provided", nameof(browserType));
                }
            }
            else
            {
                return new AllBrowserIcon();
            }
        }

        public static UserControl GetBrowserOptimizationIcon()
        {
            return new BrowserOptimizationIcon
            {
                Width = 78,
                Height = 75,
            };
        }

        public static UserControl GetPasswordIcon()
        {
            return new PasswordIcon();
        }

        public static UserControl GetDoneIcon()
        {
            return new HappySmileyIcon();
        }

        public static UserControl GetDeleteBackupIcon()
        {
            return new SignPostIcon();
        }

        public static UserControl GetAlertIcon()
        {
            return new AlertIcon();
        }

        public static UserControl GetWorkInProgressIcon()
        {
            return new HddIcon
            {
                Foreground = Brushes.White,
                BorderBrush = Brushes.White
            };
        }

        public static UserControl GetOopsyDaisyIcon()
        {
            return new UpsyIcon();
        }

        /// <summary>
        /// FindResource throws if the key cannot be found, and the "as Brush" cast leaves
        /// BorderBrush null when the resource is not a Brush.
        /// </summary>
        public static UserControl GetGuardIcon()
        {
            return new GuardIcon
            {
                BorderBrush = Application.Current.FindResource("MessageView.Normal.TopPanel.Background") as Brush
            };
        }


        public static UserControl GetFormularIconForMessage()
        {
            return new FormularIcon
            {
                Height = 50,
                Foreground = Brushes.White,
                BorderBrush = Brushes.White
            };
        }

        /// <summary>
        /// TryFindResource returns null for a missing key, and the cast gives null for a resource
        /// that is not a DataTemplate, so callers must handle a null result.
        /// </summary>
        public static DataTemplate? GetBrowserGraphic()
        {
            var dataTemplate = Application.Current.TryFindResource("BrowserGraphic");
            return dataTemplate as DataTemplate;
        }
    }
}
