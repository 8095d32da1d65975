/*
 * Adds a bindable ImageSize double dependency property to ItemsControl; it is registered without
 * metadata, so it defaults to 0 and its changes run no code here.
 */
using System.Windows;
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls
{
    public class ImageSizeItemsControl : ItemsControl
    {
        public static readonly DependencyProperty ImageSizeProperty =
            DependencyProperty.Register("ImageSize", typeof(double), typeof(ImageSizeItemsControl));

        public double ImageSize
        {
            get => (double)GetValue(ImageSizeProperty);
            set => SetValue(ImageSizeProperty, value);
        }
    }
}
