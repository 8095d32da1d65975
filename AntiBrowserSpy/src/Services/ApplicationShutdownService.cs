using System;
using System.Windows;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Service;

namespace AntiBrowserSpy.Services
{
    /// <summary>
    /// Central main-application lifecycle policy.
    /// </summary>
    public sealed class ApplicationShutdownService
    {
        private readonly IAbLog _log;
        /// <summary>
        /// Lazy breaks the construction cycle: AbsNotificationService takes this service, and this
        /// service needs it back for tray release.
        /// </summary>
        private readonly Lazy<GuardService> _guardService;
        private readonly Lazy<AbsNotificationService> _notificationService;

        public ApplicationShutdownService(
            IAbLog log,
            Lazy<GuardService> guardService,
            Lazy<AbsNotificationService> notificationService)
        {
            _log = log;
            _guardService = guardService;
            _notificationService = notificationService;
        }

        public bool TryRequestShutdown(ApplicationShutdownReasons reason)
        {
            _log?.Info($"Application shutdown requested ({reason}).");

            // The owned GuardService can defer shutdown while a stealth browser is anonymizing.
            if (!_guardService.Value.Close())
            {
                // During de-anonymization, shutdown stays paused. Prevent WPF's idle implicit shutdown from
                // closing the last visible main window as well.
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                _log?.Info($"Application shutdown deferred — stealth browser de-anonymization in progress (reason: {reason}).");
                return false;
            }

            CompleteShutdown(reason);
            return true;
        }

        /// <summary>
        /// Releases tray ownership and terminates the WPF application.
        /// </summary>
        public void CompleteShutdown(ApplicationShutdownReasons reason)
        {
            _log?.Info($"Completing application shutdown ({reason}).");
            // The tray icon is released before Shutdown so it does not linger in the notification
            // area after exit.
            _notificationService.Value.ReleaseTrayIcon();
            Application.Current.Shutdown();
        }
    }
}
