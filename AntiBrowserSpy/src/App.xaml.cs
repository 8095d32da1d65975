/*
 * Application class that plugs this app into its base application. It builds the app information
 * with forced feature flags, loads JSON settings with a fallback to defaults, and in
 * AppInitialization builds the DI container, keeping the message hub and shutdown service it
 * resolves. In minimized mode the main window stays collapsed and out of the taskbar while the
 * base handlers run. Trial reminders come from the base trial-screen hook, gated by window state
 * and days left, and from an hourly timer that posts notifications; both record the show date in
 * the settings. The hub also carries buy and trial screen requests and brackets modal windows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using AlbeLix.Factories;
using AlbeLix.Helpers;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using AbDefault;
using AbDefault.Helpers;
using AbDefault.Model;
using AbDefault.Model.FreeScreen;
using AbDefault.View.Controls.FreeScreen;
using AbLog.Commons.Interfaces;
using AbLogin;
using AbRegistration;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.View.Windows;
using Autofac;
using Easy.MessageHub;

namespace AntiBrowserSpy;

public partial class App
{
    /// <summary>
    /// Set in AppInitialization and null before it, which is why the closing and rendering handlers
    /// use null-conditional calls.
    /// </summary>
    private IMessageHub? _messageHub;
    private ApplicationShutdownService? _applicationShutdownService;
    /// <summary>
    /// Created only while trial items remain on an expiring build; stopped and disposed in OnExit.
    /// </summary>
    private System.Windows.Forms.Timer? _trialScreenTimer;
    
    /// <summary>
    /// Null whenever the base settings are not an AppSettings, since the cast uses as.
    /// </summary>
    public static AppSettings? Settings => AbstractApplication.Settings as AppSettings;

    /// <summary>
    /// Compares calendar dates in UTC, so a reminder recorded at 23:30 UTC counts as yesterday's
    /// once UTC passes midnight.
    /// </summary>
    public static bool TrialWasShownToday() => Settings!.LastTrialScreenShownDate.Date == DateTimeProvider.UtcNow.Date;

    protected override bool IsAccessToControlledFolderEnabled => true;

    protected override bool IsSplashScreenEnabled => true;

    /// <summary>
    /// Every app information passes through the flag override before the base class uses it, so
    /// missing credentials fail here, at creation.
    /// </summary>
    protected override AppInformation CreateAppInformation() => EvaluateCompilerFeatureFlags(
        AppInformationFactory.Create(AntiBrowserSpy.Properties.Settings.Default.Properties));

    protected override Window CreateMainWindow() => new MainWindow();

    internal void ReopenMainWindow() => ShowMainWindow();

    /// <summary>
    /// Base handling runs first; the shutdown request then carries MainWindowClosing as its reason
    /// and is skipped if the service was never resolved.
    /// </summary>
    protected override void MainWindow_Closing(object sender, CancelEventArgs e)
    {
        base.MainWindow_Closing(sender, e);

        _applicationShutdownService?.TryRequestShutdown(ApplicationShutdownReasons.MainWindowClosing);
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // Stopping the timer first means no hourly tick can reach _messageHub, which came from the
        // container, once the container is disposed.
        _trialScreenTimer?.Stop();
        _trialScreenTimer?.Dispose();

        Bootstrapper.DisposeContainer();

        base.OnExit(e);
    }

    protected override void MainWindow_Loaded(object sender, RoutedEventArgs e)
    {
        // The minimized chrome is applied here and again in MainWindow_Rendered, each time before
        // the base handler runs.
        if (MinimizedMode)
        {
            Log?.Info("Started minimized - MainWindow was NOT shown yet");
            ApplyMinimizedStartupChrome(MainWindow);
        }

        base.MainWindow_Loaded(sender, e);
    }

    protected override void MainWindow_Rendered(object sender, EventArgs e)
    {
        if (MinimizedMode)
        {
            ApplyMinimizedStartupChrome(MainWindow);
        }

        base.MainWindow_Rendered(sender, e);

        // Published after the base render handling, and only once the hub exists.
        _messageHub?.PublishOnUIThread(new MainWindowContentRenderedEvent());
    }

    /// <summary>
    /// Minimizes and collapses the window and removes it from the taskbar; a null window is
    /// ignored.
    /// </summary>
    private static void ApplyMinimizedStartupChrome(Window? window)
    {
        if (window is null)
        {
            return;
        }

        window.WindowState = WindowState.Minimized;
        window.Visibility = Visibility.Collapsed;
        window.ShowInTaskbar = false;
    }

    /// <summary>
    ///     Override of <see cref="AbstractApplication.ShowTrialScreen"/> method
    /// </summary>
    protected override void ShowTrialScreen() => ShowTrialScreenInternal();

    /// <summary>
    /// With force, both the window-state check and the day-count check are skipped. Without force,
    /// the screen needs a non-minimized main window and a count equal to MaxItems, exactly 14, or 7
    /// and fewer. With MaxItems 30, counts 30, 14 and 5 show it, while 20 and 8 do not. Exceptions
    /// are logged, not thrown.
    /// </summary>
    private void ShowTrialScreenInternal(bool force = false)
    {
        try
        {
            if ((MainWindow is not null && MainWindow.WindowState != WindowState.Minimized) || force)
            {
                var parameter = GetTrialScreenParameter();

                if (parameter.ItemsLeft == parameter.MaxItems
                    || parameter.ItemsLeft == 14
                    || parameter.ItemsLeft <= 7
                    || force)
                {
                    // The date is stored before the base screen opens, so the hourly tick treats
                    // today's reminder as already given.
                    Settings!.LastTrialScreenShownDate = DateTimeProvider.UtcNow;
                    base.ShowTrialScreen();
                }
            }
        }
        catch (Exception exception)
        {
            Log?.Error("Error while checking to show trial screen", exception);
        }
    }

    /// <summary>
    /// Fills the four pro-feature slots with localization keys; HandleShowBuyScreen reuses this for
    /// the buy screen.
    /// </summary>
    protected override void ConfigureFeatureScreenParameter(FeatureScreenParameter parameter)
    {
        parameter.Feature1Key = "AntiBrowserSpy.ProFeature.MultipleBrowsers.Title";
        parameter.Feature1DescriptionKey = "AntiBrowserSpy.ProFeature.MultipleBrowsers.Description";
        
        parameter.Feature2Key = "AntiBrowserSpy.ProFeature.StealthBrowser.Title";
        parameter.Feature2DescriptionKey = "AntiBrowserSpy.ProFeature.StealthBrowser.Description";
        
        parameter.Feature3Key = "AntiBrowserSpy.ProFeature.ScheduleBackup.Title";
        parameter.Feature3DescriptionKey = "AntiBrowserSpy.ProFeature.ScheduleBackup.Description";
        
        parameter.Feature4Key = "AntiBrowserSpy.ProFeature.ScheduleCleanup.Title";
        parameter.Feature4DescriptionKey = "AntiBrowserSpy.ProFeature.ScheduleCleanup.Description";
    }

    protected override ISettings InitializeSettings(AppInformation appInformation)
    {
        var settingsPath = ApplicationPathHelper.GetApplicationJsonSettingsPath(appInformation);
        // Starts from a default AppSettings bound to the JSON path. A missing file, a null load
        // result or a load exception all leave these defaults, and a file that throws on load is
        // backed up by the helper.
        var settings = new AppSettings(settingsPath);

        try
        {
            if (File.Exists(settingsPath))
            {
                settings = AppSettings.Load(settingsPath) ?? settings;
            }
        }
        catch (Exception exception)
        {
            Log.Error("Loading settings failed!", exception);
            SettingsFileBackupHelper.BackupInvalidSettingsFile(Log, settingsPath);
        }

        return settings;
    }

    protected override void AppInitialization()
    {
        var container = Bootstrapper.BuildDiContainer();

        _messageHub = container.Resolve<IMessageHub>();
        _applicationShutdownService = container.Resolve<ApplicationShutdownService>();

        // ShowTrialScreenEvent acts only in minimized mode; ShowBuyScreenEvent always opens the
        // buy or restricted screen.
        _messageHub.Subscribe<ShowTrialScreenEvent>(_ => HandleShowTrialScreen());
        _messageHub.Subscribe<ShowBuyScreenEvent>(_ => HandleShowBuyScreen());

        if (AppInformation!.Features.Expires)
        {
            StartTrialScreenTimer();
        }
    }

    protected override void OnInstallMode()
    {
        base.OnInstallMode();

        // The autostart entry passes -minimized and is created only when the user setting enables
        // it; uninstall removes it unconditionally.
        if (Settings!.AutoStartEnabled)
        {
            AutostartHelper.CreateAutostartEntry(
                Log,
                AppInformation!,
                "AntiBrowserSpy",
                ApplicationPathHelper.GetNordaZaPath(AppInformation!),
                "-minimized",
                false
            );
        }
    }

    protected override void OnUninstallMode()
    {
        base.OnUninstallMode();

        AutostartHelper.DeleteAutostartEntry(
            Log!,
            AppInformation!,
            "AntiBrowserSpy",
            ApplicationPathHelper.GetNordaZaPath(AppInformation!)
        );
    }

    protected override string GetSplashScreenResourcePath()
    {
        var appNameSuffix = ApplicationVariantInfoProvider.GetAppNameSuffix(AppInformation!);

        // Picks a splash image per app variant, e.g. suffix Pro gives
        // /Resources/Images/SplashScreens/SplashScreenPro.png.
        return "/Resources/Images/SplashScreens/SplashScreen" + appNameSuffix + ".png";
    }
    
    /// <summary>
    /// Both modal hooks need the hub from AppInitialization and bracket each modal window with a
    /// message-view show and hide.
    /// </summary>
    protected override void BeforeShowModalWindow(Window window)
    {
        _messageHub!.PublishOnUIThread(new ShowMessageViewEvent());
    }

    protected override void AfterShowModalWindow(Window window)
    {
        _messageHub!.PublishOnUIThread(new HideMessageViewEvent());
    }
    
    protected override IList<string> ListExecutableForControlledFolderAccess()
    {
        // Extends the base list with the backup, cleanup and service executables in the
        // application folder.
        var executables = base.ListExecutableForControlledFolderAccess();
        executables.Add(Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Backup.exe"));
        executables.Add(Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Cleanup.exe"));
        executables.Add(Path.Combine(ApplicationPathHelper.GetApplicationPath(), "AntiBrowserSpy.Service.exe"));
        return executables;
    }

    private static AppInformation EvaluateCompilerFeatureFlags(AppInformation appInformation)
    {
        // Apply switches LoginEnabled on, so AdditionalParameters must hold both the ClientId and
        // ClientSecret keys, or creation fails with ArgumentNullException; only the keys are
        // checked, not their values.
        appInformation = CompilerFeatureFlagsEvaluator.Apply(appInformation);

        if (appInformation.Features.LoginEnabled)
        {
            if (!appInformation.AdditionalParameters.ContainsKey("ClientId") || !appInformation.AdditionalParameters.ContainsKey("ClientSecret"))
            {
                throw new ArgumentNullException(nameof(appInformation), "Missing API credentials in AppInformation.AdditionalParameters");
            }
        }

        return appInformation;
    }

    private void StartTrialScreenTimer()
    {
        // At zero or fewer items left, no timer starts and ShowApplicationEvent(true) is published
        // at once; otherwise the timer ticks every 3,600,000 ms, one hour.
        var parameter = GetTrialScreenParameter();

        if (AppInformation!.Features.Expires && parameter.ItemsLeft > 0)
        {
            _trialScreenTimer = new System.Windows.Forms.Timer();
            _trialScreenTimer.Tick += TrialScreenTimerTick;
            _trialScreenTimer.Interval = 3600000;
            _trialScreenTimer.Start();
        }

        if (parameter.ItemsLeft <= 0)
        {
            _messageHub!.PublishOnUIThread(new ShowApplicationEvent(true));
        }
    }

    private void TrialScreenTimerTick(object? sender, EventArgs e)
    {
        // Each tick posts at most one notification per UTC day, and only at exactly 14 items left
        // or at 7 and fewer, so 10 left posts nothing. At zero or below it stops the timer and
        // publishes ShowApplicationEvent(true).
        var parameter = GetTrialScreenParameter();

        if (!TrialWasShownToday() && parameter.ItemsLeft > 0)
        {
            if (parameter.ItemsLeft == 14 || parameter.ItemsLeft <= 7)
            {
                Settings!.LastTrialScreenShownDate = DateTimeProvider.UtcNow;
                _messageHub!.PublishOnUIThread(new ShowTrialNotificationEvent(parameter.ItemsLeft));
            }
        }

        if (parameter.ItemsLeft <= 0)
        {
            _trialScreenTimer!.Stop();
            _messageHub!.PublishOnUIThread(new ShowApplicationEvent(true));
        }
    }

    private void HandleShowTrialScreen()
    {
        if (MinimizedMode)
        {
            // Forcing ignores the window state and the day count.
            ShowTrialScreenInternal(force: true);
        }
    }

    private void HandleShowBuyScreen()
    {
        // Full-purpose builds get a modal FreeScreenWindow centered on the main window, with the
        // same feature keys as the trial screen; any other purpose falls back to the restricted
        // screen.
        if (AppInformation!.Purpose == Purpose.Full)
        {
            var parameter = new FreeScreenParameter
            {
                AppInformation = AppInformation!,
                Language = Language!
            };

            ConfigureFeatureScreenParameter(parameter);

            var window = new FreeScreenWindow(parameter, Log!)
            {
                Owner = MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            BeforeShowModalWindow(window);
            window.ShowDialog();
            AfterShowModalWindow(window);
        }
        else
        {
            ShowRestrictedScreen();
        }
    }
}
