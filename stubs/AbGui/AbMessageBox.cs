// Stand-in for the maker's AbGui library (not served by any registry): in-window message boxes,
// hosted in the AbMessageBoxPanel of the main window.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using AbGui.Controls.Dialogs.AbMessageBox.View;

namespace AbGui.Controls.Dialogs.AbMessageBox
{
    public static class AbMessageBox
    {
        /// <summary>
        /// Shows the view over the main window's content until its DataContext (an
        /// IAbMessageBoxResultCommand) reports a result, which the task then completes with.
        /// </summary>
        public static Task<MessageBoxResult> ShowInternalAsync(UserControl view, string title, MessageBoxButton button)
        {
            var panel = FindPanel(Application.Current.MainWindow)
                ?? throw new InvalidOperationException("The main window has no AbMessageBoxPanel to show the message in.");
            var completion = new TaskCompletionSource<MessageBoxResult>();
            var resultCommand = view.DataContext as IAbMessageBoxResultCommand;

            ButtonClicked onClicked = null;
            onClicked = (_, args) => panel.Dispatcher.Invoke(() =>
            {
                resultCommand.ButtonClicked -= onClicked;
                panel.MainPanel.Children.Remove(view);
                completion.TrySetResult(args.Result);
            });
            if (resultCommand != null) resultCommand.ButtonClicked += onClicked;

            panel.MainPanel.Children.Add(view);
            return completion.Task;
        }

        private static AbMessageBoxPanel FindPanel(DependencyObject element)
        {
            if (element == null || element is AbMessageBoxPanel) return element as AbMessageBoxPanel;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var panel = FindPanel(VisualTreeHelper.GetChild(element, i));
                if (panel != null) return panel;
            }

            return null;
        }
    }
}

namespace AbGui.Controls.Dialogs.AbMessageBox.View
{
    /// <summary>
    /// Place it over the window's content; it covers the content only while it holds a message.
    /// </summary>
    public class AbMessageBoxPanel : Decorator
    {
        public AbMessageBoxPanel()
        {
            MainPanel = new MessageBoxHostPanel { Background = Brushes.Transparent };
            MainPanel.ChildrenChanged += (_, _) => Visibility = HasChildren ? Visibility.Visible : Visibility.Collapsed;
            Child = MainPanel;
            Visibility = Visibility.Collapsed;
        }

        public MessageBoxHostPanel MainPanel { get; }

        public bool HasChildren => MainPanel.Children.Count > 0;
    }

    /// <summary>
    /// Holds the open messages, the latest on top.
    /// </summary>
    public class MessageBoxHostPanel : Grid
    {
        public event EventHandler ChildrenChanged;

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            ChildrenChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace AbGui.Controls.Dialogs.AbMessageBox.Interfaces
{
    public delegate void ButtonClicked(object sender, MessageBoxResultArgs e);

    /// <summary>
    /// The DataContext of a message view: it reports the result the message closed with.
    /// </summary>
    public interface IAbMessageBoxResultCommand
    {
        event ButtonClicked ButtonClicked;
    }

    public class MessageBoxResultArgs : EventArgs
    {
        public MessageBoxResultArgs(MessageBoxResult result)
        {
            Result = result;
        }

        public MessageBoxResult Result { get; }
    }
}
