// Stand-in for the maker's AbDefault library (not served by any registry): the WPF Application each
// program derives from. It runs the start sequence and calls the hooks the programs override.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AbDefault.Model;
using AbDefault.Model.FreeScreen;
using AbDefault.View.Controls.FreeScreen;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Enumerations;
using AbLog.Commons.Interfaces;
using AbNotification;
using AbRegistration;
using AbRegistration.Model.Enums;
using AlbeLix.Helpers;
using AlbeLix.Interfaces;
using AlbeLix.Models;

namespace AbDefault
{
    public abstract class AbstractApplication : Application
    {
        private const int TrialDays = 30;
        private SplashScreen _splashScreen;
        private string _settingsAtStart;
        private bool _mainWindowClosed;

        public static IAbLog Log { get; protected set; }

        public static ILanguage Language { get; protected set; }

        public static ISettings Settings { get; private set; }

        public static AppInformation AppInformation { get; private set; }

        public static NotificationManager NotificationManager { get; private set; }

        /// <summary>
        /// Started with "-minimized" (as the autostart entry does).
        /// </summary>
        public static bool MinimizedMode { get; private set; }

        protected virtual bool IsSplashScreenEnabled => false;

        protected virtual bool IsAccessToControlledFolderEnabled => false;

        /// <summary>
        /// App information, logger, settings, language, registration check (false ends the
        /// program), update check, analytics, the program's own initialization, main window. Run
        /// with "-install" or "-uninstall" (by the setup), the program only does its setup work.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Only the program ends itself until it has a main window.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            MinimizedMode = HasArgument(e, "-minimized");

            try
            {
                AppInformation = CreateAppInformation();
                InitializeLogger(AppInformation);
                Settings = InitializeSettings(AppInformation);
                _settingsAtStart = SerializationHelper.JsonSerializeToString<object>(Settings);

                if (HasArgument(e, "-install") || HasArgument(e, "-uninstall"))
                {
                    RunSetupMode(HasArgument(e, "-install"));
                    Shutdown();
                    return;
                }

                ShowSplashScreen();
                InitializeLanguage(Settings?.Language, Log);
                Language.LanguageChanged += language =>
                {
                    if (Settings != null) Settings.Language = language.Culture;
                };
                NotificationManager = new NotificationManager();

                if (!await CheckRegistration(Log, Language, AppInformation))
                {
                    Log?.Info("The registration check failed; the program ends.");
                    CloseSplashScreen();
                    Shutdown();
                    return;
                }

                CheckForUpdate();
                CallAnalytics();
                AppInitialization();
                ShowMainWindow();
                if (MainWindow == null)
                {
                    CloseSplashScreen();
                }
            }
            catch (Exception exception)
            {
                Log?.Error("The program could not start.", exception);
                CloseSplashScreen();
                Shutdown(1);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                // Saved only when changed, so a helper program does not overwrite what the main
                // program saved meanwhile.
                if (Settings != null && SerializationHelper.JsonSerializeToString<object>(Settings) != _settingsAtStart)
                {
                    Settings.Save();
                }
            }
            catch (Exception exception)
            {
                Log?.Error("Saving the settings failed.", exception);
            }

            base.OnExit(e);
        }

        protected abstract AppInformation CreateAppInformation();

        protected abstract ISettings InitializeSettings(AppInformation appInformation);

        protected abstract Window CreateMainWindow();

        protected virtual void InitializeLogger(AppInformation appInformation)
        {
            var path = System.IO.Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(appInformation), "logfile.log");
            Log = new AbLog.Log(appInformation, AbLog.AbCoreInfo.VersionFormatted, appInformation.DebugMode ? AbLogLevel.DEBUG : AbLogLevel.INFO, path, 50);
        }

        protected virtual LanguageMeta InitializeLanguage(string language = null, IAbLog logger = null)
        {
            Language = new AbLanguage.Language(language, logger, AppInformation.AppName);
            return Language.SelectedLanguage;
        }

        /// <summary>
        /// With a licence required, start-up ends unless the licence has days left; the optional
        /// and no-registration kinds always go on.
        /// </summary>
        protected virtual Task<bool> CheckRegistration(IAbLog log, ILanguage language, AppInformation appInformation)
        {
            if (appInformation.Features.UseLicense)
            {
                AbRegistrationFacade.Compose(appInformation, log, language, AbRegistrationType.UniversalLicense);
                return Task.FromResult(AbRegistrationFacade.GetDaysUntilLicenseExpires() > 0);
            }

            AbRegistrationFacade.Compose(appInformation, log, language,
                appInformation.Features.UseOptionalRegistration ? AbRegistrationType.GlobalOptional : AbRegistrationType.Universal);
            return Task.FromResult(true);
        }

        /// <summary>
        /// No update service is reachable from the stand-in.
        /// </summary>
        protected virtual void CheckForUpdate()
        {
        }

        /// <summary>
        /// Nothing is sent anywhere.
        /// </summary>
        protected virtual void CallAnalytics()
        {
        }

        protected virtual void AppInitialization()
        {
        }

        /// <summary>
        /// Creates the main window the first time and again after it was closed, then shows it.
        /// </summary>
        protected virtual void ShowMainWindow()
        {
            if (MainWindow == null || _mainWindowClosed)
            {
                var window = CreateMainWindow();
                if (window == null) return;

                _mainWindowClosed = false;
                window.Loaded += MainWindow_Loaded;
                window.ContentRendered += MainWindow_Rendered;
                window.Closing += MainWindow_Closing;
                window.Closed += OnMainWindowClosed;
                MainWindow = window;
                ShutdownMode = ShutdownMode.OnMainWindowClose;
            }

            MainWindow.Show();
        }

        protected virtual void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void MainWindow_Rendered(object sender, EventArgs e)
        {
            CloseSplashScreen();
            if (AppInformation.Features.Expires)
            {
                ShowTrialScreen();
            }
        }

        protected virtual void MainWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnInstallMode()
        {
            Log?.Info("Install mode.");
        }

        protected virtual void OnUninstallMode()
        {
            Log?.Info("Uninstall mode.");
        }

        protected virtual string GetSplashScreenResourcePath() => "/Resources/Images/SplashScreens/SplashScreen.png";

        protected virtual void BeforeShowModalWindow(Window window)
        {
        }

        protected virtual void AfterShowModalWindow(Window window)
        {
        }

        /// <summary>
        /// The programs that Windows' controlled folder access must let write to protected folders.
        /// </summary>
        protected virtual IList<string> ListExecutableForControlledFolderAccess() => new List<string> { Environment.ProcessPath };

        protected virtual void ConfigureFeatureScreenParameter(FeatureScreenParameter parameter)
        {
        }

        /// <summary>
        /// The days of the trial left, as the licence service reports them, out of the trial's days.
        /// </summary>
        protected TrialScreenParameter GetTrialScreenParameter() =>
            new TrialScreenParameter(Math.Max(0, AbRegistrationFacade.GetDaysUntilLicenseExpires()), TrialDays);

        protected virtual void ShowTrialScreen() => ShowFeatureScreen();

        /// <summary>
        /// Shown when a feature of the full version is asked for.
        /// </summary>
        protected void ShowRestrictedScreen() => ShowFeatureScreen();

        private void ShowFeatureScreen()
        {
            var parameter = new FreeScreenParameter { AppInformation = AppInformation, Language = Language };
            ConfigureFeatureScreenParameter(parameter);
            var window = new FreeScreenWindow(parameter, Log);
            if (MainWindow is { IsVisible: true } && !_mainWindowClosed)
            {
                window.Owner = MainWindow;
            }

            BeforeShowModalWindow(window);
            window.ShowDialog();
            AfterShowModalWindow(window);
        }

        private void OnMainWindowClosed(object sender, EventArgs e)
        {
            _mainWindowClosed = true;
            // The program stays (the close was deferred): ShowMainWindow makes a new window.
            if (ShutdownMode != ShutdownMode.OnMainWindowClose)
            {
                MainWindow = null;
            }
        }

        private void RunSetupMode(bool install)
        {
            if (install) OnInstallMode();
            else OnUninstallMode();

            if (IsAccessToControlledFolderEnabled)
            {
                var command = install ? "Add-MpPreference" : "Remove-MpPreference";
                foreach (var executable in ListExecutableForControlledFolderAccess())
                {
                    RunPowerShell($"{command} -ControlledFolderAccessAllowedApplications '{executable.Replace("'", "''")}'");
                }
            }
        }

        private static void RunPowerShell(string command)
        {
            try
            {
                using var process = Process.Start(new ProcessStartInfo("powershell.exe", $"-NoProfile -NonInteractive -Command \"{command}\"")
                {
                    CreateNoWindow = true,
                    UseShellExecute = false
                });
                process?.WaitForExit();
            }
            catch (Exception exception)
            {
                Log?.Warn($"Could not run '{command}'.", exception);
            }
        }

        private void ShowSplashScreen()
        {
            if (!IsSplashScreenEnabled || MinimizedMode) return;

            try
            {
                _splashScreen = new SplashScreen(GetSplashScreenResourcePath().TrimStart('/'));
                _splashScreen.Show(false);
            }
            catch (Exception exception)
            {
                _splashScreen = null;
                Log?.Warn("The splash screen could not be shown.", exception);
            }
        }

        private void CloseSplashScreen()
        {
            _splashScreen?.Close(TimeSpan.FromMilliseconds(300));
            _splashScreen = null;
        }

        private static bool HasArgument(StartupEventArgs e, string argument) =>
            e.Args.Any(a => string.Equals(a, argument, StringComparison.OrdinalIgnoreCase));
    }
}
