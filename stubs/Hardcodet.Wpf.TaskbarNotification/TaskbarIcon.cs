// Stand-in for the Hardcodet.NotifyIcon.Wpf package (not served by any registry): a notification-area
// icon on Windows Forms' NotifyIcon, with a WPF context menu and a tooltip taken from a WPF ToolTip.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        Info
    }

    public class TaskbarIcon : IDisposable
    {
        private readonly NotifyIcon _notifyIcon = new NotifyIcon();

        public TaskbarIcon()
        {
            _notifyIcon.MouseMove += (_, _) =>
            {
                PreviewTrayToolTipOpen?.Invoke(this, new RoutedEventArgs());
                UpdateToolTipText();
            };
            _notifyIcon.MouseUp += OnMouseUp;
            _notifyIcon.DoubleClick += (_, _) =>
            {
                if (DoubleClickCommand?.CanExecute(null) == true) DoubleClickCommand.Execute(null);
            };
        }

        /// <summary>
        /// Raised before the tooltip shows, so its content can be renewed.
        /// </summary>
        public event RoutedEventHandler PreviewTrayToolTipOpen;

        public System.Windows.Controls.ContextMenu ContextMenu { get; set; }

        public ICommand DoubleClickCommand { get; set; }

        /// <summary>
        /// The notification area shows the content of this element (a ToolTip) as its text.
        /// </summary>
        public UIElement TrayToolTip
        {
            get => _trayToolTip;
            set
            {
                _trayToolTip = value;
                UpdateToolTipText();
            }
        }

        public Icon Icon
        {
            get => _notifyIcon.Icon;
            set => _notifyIcon.Icon = value;
        }

        public Visibility Visibility
        {
            get => _notifyIcon.Visible ? Visibility.Visible : Visibility.Collapsed;
            set => _notifyIcon.Visible = value == Visibility.Visible;
        }

        private UIElement _trayToolTip;

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            _notifyIcon.ShowBalloonTip(10000, title, message, ToolTipIcon.Info);
        }

        public void Dispose()
        {
            _notifyIcon.Visible = false;
            _notifyIcon.Dispose();
        }

        private void UpdateToolTipText()
        {
            var text = (_trayToolTip as System.Windows.Controls.ToolTip)?.Content?.ToString() ?? string.Empty;
            // The notification area takes at most 127 characters.
            _notifyIcon.Text = text.Length > 127 ? text.Substring(0, 127) : text;
        }

        private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || ContextMenu == null) return;

            ContextMenu.Placement = PlacementMode.MousePoint;
            ContextMenu.IsOpen = true;
            // The menu closes when it loses focus only if it has it.
            if (PresentationSource.FromVisual(ContextMenu) is System.Windows.Interop.HwndSource source)
            {
                SetForegroundWindow(source.Handle);
            }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
