// Stand-in for the maker's AbNotification library (not served by any registry): toast notifications
// in the screen's lower right corner, shown one at a time in the order they were added.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using AbNotification.Interface;
using AbNotification.Model;
using AbNotification.ViewModel.ViewModels;

namespace AbNotification
{
    public class NotificationManager
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private readonly Queue<Notification> _queue = new Queue<Notification>();
        private Notification _current;

        /// <summary>
        /// Raised on the UI thread when a notification closes, after its time or on
        /// ClearCurrentNotification.
        /// </summary>
        public event EventHandler<NotificationClosedEventArgs> NotificationClosed;

        public void AddNotification(NotificationViewModel notification, int? duration, int messageId)
        {
            var content = new TextBlock
            {
                Text = notification.Title + Environment.NewLine + notification.Message,
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 320,
                Margin = new Thickness(12)
            };
            Add(new Notification(content, duration, messageId));
        }

        public void AddNotification(ICustomNotification notification, int? duration, int messageId)
        {
            Add(new Notification((UIElement)notification, duration, messageId));
        }

        /// <summary>
        /// Closes the notification on display; the next one waiting is shown then.
        /// </summary>
        public void ClearCurrentNotification()
        {
            Invoke(() =>
            {
                if (_current != null) Close(_current);
            });
        }

        private void Add(Notification notification)
        {
            Invoke(() =>
            {
                _queue.Enqueue(notification);
                ShowNext();
            });
        }

        private void ShowNext()
        {
            if (_current != null || _queue.Count == 0) return;

            var notification = _current = _queue.Dequeue();
            var border = new Border
            {
                Child = notification.Content,
                Background = SystemColors.WindowBrush,
                BorderBrush = SystemColors.ActiveBorderBrush,
                BorderThickness = new Thickness(1)
            };
            border.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var area = SystemParameters.WorkArea;
            notification.Popup = new Popup
            {
                Child = border,
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = area.Right - border.DesiredSize.Width - 8,
                VerticalOffset = area.Bottom - border.DesiredSize.Height - 8,
                StaysOpen = true,
                IsOpen = true
            };

            if (notification.Duration.HasValue)
            {
                notification.Timer = new DispatcherTimer(TimeSpan.FromMilliseconds(notification.Duration.Value),
                    DispatcherPriority.Normal, (_, _) => Close(notification), _dispatcher);
            }
        }

        private void Close(Notification notification)
        {
            if (_current != notification) return;

            notification.Timer?.Stop();
            notification.Popup.IsOpen = false;
            notification.Popup.Child = null;
            _current = null;
            NotificationClosed?.Invoke(this, new NotificationClosedEventArgs(notification.MessageId));
            ShowNext();
        }

        private void Invoke(Action action)
        {
            if (_dispatcher.CheckAccess()) action();
            else _dispatcher.Invoke(action);
        }

        private sealed class Notification
        {
            public Notification(UIElement content, int? duration, int messageId)
            {
                Content = content;
                Duration = duration;
                MessageId = messageId;
            }

            public UIElement Content { get; }
            public int? Duration { get; }
            public int MessageId { get; }
            public Popup Popup { get; set; }
            public DispatcherTimer Timer { get; set; }
        }
    }
}

namespace AbNotification.Interface
{
    /// <summary>
    /// A notification view (a UserControl) that the manager shows as it is.
    /// </summary>
    public interface ICustomNotification
    {
    }
}

namespace AbNotification.Model
{
    public class NotificationClosedEventArgs : EventArgs
    {
        public NotificationClosedEventArgs(int messageId)
        {
            MessageId = messageId;
        }

        public int MessageId { get; }
    }
}

namespace AbNotification.ViewModel.ViewModels
{
    /// <summary>
    /// A plain text notification.
    /// </summary>
    public class NotificationViewModel
    {
        public string Title { get; set; }

        public string Message { get; set; }
    }
}
