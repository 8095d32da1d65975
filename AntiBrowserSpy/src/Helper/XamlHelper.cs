/*
 * Searches a WPF visual tree depth-first for the first descendant of a given type, as an extension
 * method on any DependencyObject.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

namespace AntiBrowserSpy.Helper
{
    public static class XamlHelper
    {
        public static T? GetChildOfType<T>(this DependencyObject depObj)  where T : DependencyObject
        {
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                // The child itself is tested before its subtree, so the search is pre-order and an
                // earlier branch wins over a later sibling.
                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }
    }
}
