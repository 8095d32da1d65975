/*
 * Exposes the WPF application's main window and its open windows as IWindow. A window that already
 * implements IWindow is returned as is. Any other window is wrapped in a WindowAdapter that
 * forwards its state, dialog result and Close.
 */
using AlbeLix.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlbeLix.Helpers
{
    public sealed class ApplicationWindowProvider : IAppWindowProvider
    {
        /// <summary>
        /// The shared instance is created on first access and binds to whatever Application.Current
        /// is at that moment.
        /// </summary>
        public static IAppWindowProvider Default => _instance.Value;

        /// <summary>
        /// Returns null when the application has no main window, instead of wrapping null.
        /// </summary>
        public IWindow MainWindow => _application.MainWindow == null ? null : GetAdapter(_application.MainWindow);

        /// <summary>
        /// The list is built lazily and each enumeration creates new adapters. Two adapters for the
        /// same plain window are therefore different objects.
        /// </summary>
        public IEnumerable<IWindow> Windows => _application.Windows.OfType<Window>().Select(w => GetAdapter(w));

        public ApplicationWindowProvider(Application application)
        {
            _application = application;
        }

        private static IWindow GetAdapter(Window window)
        {
            return window as IWindow ?? new WindowAdapter(window);
        }

        private readonly Application _application;

        private static readonly Lazy<IAppWindowProvider> _instance = new Lazy<IAppWindowProvider>(() => new ApplicationWindowProvider(Application.Current));

        private sealed class WindowAdapter : IWindow
        {
            public Window Window => _window;

            public bool IsActive => _window.IsActive;

            public WindowState WindowState
            {
                get => _window.WindowState;
                set => _window.WindowState = value;
            }

            public bool? DialogResult
            {
                get => _window.DialogResult;
                set => _window.DialogResult = value;
            }

            public WindowAdapter(Window window)
            {
                _window = window;
            }

            public void Close() => _window.Close();

            private readonly Window _window;
        }
    }
}
