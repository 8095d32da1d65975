// Stand-in for the maker's AlbeLix library (not served by any registry): extension methods for tasks,
// change notification and the visual tree.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using AbLog.Commons.Interfaces;

namespace AlbeLix.Extensions.System.Threading.Tasks
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Lets a task run unawaited; if it fails, its exception is logged instead of being lost.
        /// </summary>
        public static void WithExceptionLogging(this global::System.Threading.Tasks.Task task, IAbLog log)
        {
            task.ContinueWith(t => log?.Error("Unhandled exception in a background task.", t.Exception),
                global::System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}

namespace AlbeLix.Extensions.System.ComponentModel
{
    /// <summary>
    /// For classes that implement INotifyPropertyChanged themselves and pass their own event.
    /// </summary>
    public static class NotifyPropertyChangedExtensions
    {
        public static bool SetProperty<T>(this INotifyPropertyChanged sender, ref T field, T value,
            PropertyChangedEventHandler handler, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;

            field = value;
            sender.InvokePropertyChanged(handler, propertyName);
            return true;
        }

        public static void InvokePropertyChanged(this INotifyPropertyChanged sender, PropertyChangedEventHandler handler,
            [CallerMemberName] string propertyName = null)
        {
            handler?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace AlbeLix.Extensions.System.Windows
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Depth-first search of the visual tree below the element for the first T.
        /// </summary>
        public static bool TryFindFirstVisualChild<T>(this DependencyObject element, out T child) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var current = VisualTreeHelper.GetChild(element, i);
                if (current is T found || current.TryFindFirstVisualChild(out found))
                {
                    child = found;
                    return true;
                }
            }

            child = null;
            return false;
        }
    }
}
