// ReSharper disable once CheckNamespace
namespace AntiBrowserSpy.Cleanup
{
    using System;
    using System.IO;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Windows;

    using Autofac;

    using AntiBrowserSpy.Cleanup.Service;
    using AntiBrowserSpy.Commons;
    using AntiBrowserSpy.Commons.Helpers;
    using AntiBrowserSpy.Commons.Model;
    using AntiBrowserSpy.Commons.ViewModel.ViewModels;

    using AlbeLix;
    using AlbeLix.Factories;
    using AlbeLix.Helpers;
    using AlbeLix.Interfaces;
    using AlbeLix.Models;
    using AbDefault;

    using AbLanguage;
    using AbLanguage.Interface;
    using AbLanguage.Model;

    using AbLog;
    using AbLog.Commons.Enumerations;
    using AbLog.Commons.Interfaces;
    using AbLog.Models;

    using AbLogin.Model;

    using AbRegistration;
    using AbRegistration.Model.Enums;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : AbstractApplication
    {
        public const string CompanyName = "Obrotia";
        public const string AppName = "AntiBrowserSpy";
        /// <summary>
        /// Resolved in AppInitialization and used by ShowMainWindow, which dereferences it without
        /// a check, so it stays null until AppInitialization has run.
        /// </summary>
        private CleanupExecutionService _cleanupExecutionService;

        /// <summary>
        /// Builds AppInformation from the application settings and gives the cleanup process its
        /// own AppName and Title. It then passes the result through CompilerFeatureFlagsEvaluator,
        /// which overwrites Purpose and several Features flags but leaves the two names set here
        /// untouched.
        /// </summary>
        protected override AppInformation CreateAppInformation()
        {
            var appInformation = AppInformationFactory.Create(AntiBrowserSpy.Properties.Settings.Default.Properties, null);
            appInformation.AppName = "AntiBrowserSpy Cleanup";
            appInformation.Title = "AntiBrowserSpy Cleanup";
            return EvaluateCompilerFeatureFlags(appInformation);
        }

        protected override void InitializeLogger(AppInformation appInformation)
        {
            // Settings and the log share the per-user local app data folder built from CompanyName
            // and AppName.
            var localAppDataPath = ApplicationPathHelper.GetApplicationLocalAppDataPath(CompanyName, AppName);

            // The folder is never created here, so a missing folder stops startup with an
            // exception before any log exists.
            if (!Directory.Exists(localAppDataPath))
            {
                throw new DirectoryNotFoundException(localAppDataPath);
            }

            var logfileName = Path.Combine(localAppDataPath, "Cleanup_logfile.log");

            // Debug mode is read from the static AppInformation, not from the parameter. It
            // selects Trace logging; otherwise only Info and above are written.
            if (AppInformation.DebugMode)
            {
                Log = new Log(appInformation, AbCoreInfo.VersionFormatted, AbLogLevel.Trace, logfileName);
            }
            else
            {
                Log = new Log(appInformation, AbCoreInfo.VersionFormatted, AbLogLevel.Info, logfileName);
            }
        }

        protected override LanguageMeta InitializeLanguage(string language = null, IAbLog logger = null)
        {
            Language = new Language(language, logger, AppName);
            return Language.SelectedLanguage;
        }

        protected override ISettings InitializeSettings(AppInformation appInformation)
        {
            // A default AppSettings bound to the path is the fallback. It is returned when the
            // file is absent, when Load returns null, or when Load throws, and the exception is
            // logged.
            var settingsFile = ApplicationPathHelper.GetApplicationJsonSettingsPath(CompanyName, AppName);
            
            var settings = new AppSettings(settingsFile);
            try
            {
                if (File.Exists(settingsFile))
                {
                    settings = AppSettings.Load(settingsFile) ?? settings;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Loading settings failed!", ex);
            }
            
            return settings;
        }

        /// <summary>
        /// No awaited work happens here; the Task.FromResult calls only wrap the outcome. Only the
        /// license branch can refuse startup: with 0 or fewer days left, for example 0, it returns
        /// false. The other two branches just compose the registration facade with their
        /// registration type.
        /// </summary>
        protected override async Task<bool> CheckRegistration(
            IAbLog log,
            ILanguage language,
            AppInformation appInformation)
        {
            if (AppInformation.Features.UseLicense)
            {
                AbRegistrationFacade.Compose(
                    appInformation,
                    log,
                    language,
                    AbRegistrationType.UniversalLicense,
                    string.Empty,
                    (AbLoginConfiguration)null,
                    (OnlineCheckConfiguration)null,
                    (HttpClient)null,
                    null);

                if (AbRegistrationFacade.GetDaysUntilLicenseExpires() <= 0)
                {
                    return await Task.FromResult(false);
                }
            }
            else if (AppInformation.Features.UseOptionalRegistration)
            {
                AbRegistrationFacade.Compose(
                    appInformation,
                    log,
                    language,
                    AbRegistrationType.GlobalOptional,
                    string.Empty);
            }
            else
            {
                AbRegistrationFacade.Compose(
                    appInformation,
                    log,
                    language,
                    AbRegistrationType.Universal,
                    string.Empty);
            }

            return await Task.FromResult(true);
        }

        /// <summary>
        /// The cleanup process deliberately performs no update check.
        /// </summary>
        protected override void CheckForUpdate()
        {
        }

        /// <summary>
        /// No analytics call is made by the cleanup process.
        /// </summary>
        protected override void CallAnalytics()
        {
        }

        /// <summary>
        /// Bootstrapper reads the static Log, AppInformation, Settings, Language and
        /// NotificationManager, so these must already be initialized when this runs.
        /// </summary>
        protected override void AppInitialization()
        {
            var container = Bootstrapper.BuildDiContainer();
            this._cleanupExecutionService = container.Resolve<CleanupExecutionService>();
        }

        /// <summary>
        /// The cleanup process opens no main window.
        /// </summary>
        protected override Window CreateMainWindow() => null;

        /// <summary>
        /// The show-window hook is reused to start the cleanup run instead of displaying UI.
        /// </summary>
        protected override void ShowMainWindow()
        {
            this._cleanupExecutionService.DoCleanup();
        }

        private static AppInformation EvaluateCompilerFeatureFlags(AppInformation appInformation)
        {
            return CompilerFeatureFlagsEvaluator.Apply(appInformation);
        }
    }
}
