/*
 * Runs the backup executable as an application with no main window. The base-class hooks build app
 * information with fixed feature flags, open a file log in the per-user local data folder, load
 * the language and the JSON settings, and set up registration according to the feature flags.
 * AppInitialization then builds the DI container and resolves the backup service, and
 * ShowMainWindow runs the backup instead of showing a window. The hooks depend on each other:
 * settings loading logs through Log, and the container reads the log, settings, language and
 * notification manager from the base application.
 */
namespace AntiBrowserSpy.Backup
{
    using AbLanguage;
    using AntiBrowserSpy.Backup.Service;

    using AlbeLix;
    using AlbeLix.Factories;
    using AlbeLix.Helpers;
    using AlbeLix.Interfaces;
    using AlbeLix.Models;
    using AbDefault;
    using AbLanguage.Model;
    using AbLog;
    using AbLog.Commons.Enumerations;
    using AbLog.Commons.Interfaces;
    using AntiBrowserSpy.Commons.Model;
    using AntiBrowserSpy.Properties;
    using AbRegistration;
    using AbRegistration.Model.Enums;
    using AbLanguage.Interface;

    using Autofac;

    using System;
    using System.IO;
    using System.Threading.Tasks;
    using System.Windows;
    using AntiBrowserSpy.Commons.Helpers;

    /// <summary>
    /// Interaction logic for App.xaml.
    ///
    /// Backup executable entry point.
    /// </summary>
    public sealed partial class App : AbstractApplication
    {
        /// <summary>
        /// The log folder and the JSON settings path are both built from this pair, so changing
        /// either one changes where logs and settings are looked for.
        /// </summary>
        private const string _companyName = "Obrotia";
        private const string _appName = "AntiBrowserSpy";

        /// <summary>
        /// Set in AppInitialization and used in ShowMainWindow. The null-forgiving use there relies
        /// on that call order.
        /// </summary>
        private BackupExecutionService? _backupExecutionService;

        protected override AppInformation CreateAppInformation()
        {
            // Starts from the values in the generated settings class, then sets this executable's
            // own name and title before the fixed feature flags are applied.
            AppInformation appInformation = AppInformationFactory.Create(AntiBrowserSpy.Properties.Settings.Default.Properties);
            appInformation.AppName = "AntiBrowserSpy Backup";
            appInformation.Title = "AntiBrowserSpy Backup";
            return EvaluateCompilerFeatureFlags(appInformation);
        }

        /// <inheritdoc/>
        protected override void InitializeLogger(AppInformation appInformation)
        {
            string appLocalAppDataPath = ApplicationPathHelper.GetApplicationLocalAppDataPath(_companyName, _appName);

            // The folder is not created here. If it is missing, logger setup fails with
            // DirectoryNotFoundException rather than writing the log somewhere else.
            if (!Directory.Exists(appLocalAppDataPath))
            {
                throw new DirectoryNotFoundException(appLocalAppDataPath);
            }

            string logFilePath = Path.Combine(appLocalAppDataPath, "Backup_logfile.log");

            // Debug mode only changes the level to DEBUG. The file path and all other arguments
            // are the same in both branches.
            if (AppInformation.DebugMode)
            {
                Log = new Log(appInformation, AbCoreInfo.VersionFormatted, AbLogLevel.DEBUG, logFilePath, 50);
            }
            else
            {
                Log = new Log(appInformation, AbCoreInfo.VersionFormatted, AbLogLevel.INFO, logFilePath, 50);
            }
        }

        /// <inheritdoc/>
        protected override LanguageMeta InitializeLanguage(string? language = null, IAbLog? logger = null)
        {
            Language = new Language(language, logger, _appName);
            return Language.SelectedLanguage;
        }

        /// <inheritdoc/>
        protected override ISettings InitializeSettings(AppInformation appInformation)
        {
            string path = ApplicationPathHelper.GetApplicationJsonSettingsPath(_companyName, _appName);

            // These defaults, bound to the same path, are the fallback. They are returned when the
            // file is absent, when Load returns null, or when Load throws.
            AppSettings loadedSettings = new AppSettings(path);

            try
            {
                if (File.Exists(path))
                {
                    var loaded = AppSettings.Load(path);
                    if (loaded is not null)
                    {
                        loadedSettings = loaded;
                    }
                }
            }
            catch (Exception ex)
            {
                // Relies on InitializeLogger having already set Log. The error is logged and the
                // defaults are kept, so startup continues.
                Log.Error("Loading settings failed!", ex);
            }

            return loadedSettings;
        }

        /// <inheritdoc/>
        protected override async Task<bool> CheckRegistration(IAbLog log, ILanguage language, AppInformation appInformation)
        {
            // License mode takes precedence over optional registration, and with neither flag set
            // the type is NOTHING. Only the license branch can return false.
            if (AppInformation.Features.UseLicense)
            {
                AbRegistrationFacade.Compose(
                    appInformation,
                    log,
                    Language,
                    AbRegistrationType.PROFESIONAL);

                // Any count of zero or below means the license has expired. For example, 0 days
                // left and -3 days left both return false.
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
                    AbRegistrationType.OPTIONAL);
            }
            else
            {
                AbRegistrationFacade.Compose(
                    appInformation,
                    log,
                    language,
                    AbRegistrationType.NOTHING);
            }

            return await Task.FromResult(true);
        }

        /// <inheritdoc/>
        protected override void CheckForUpdate()
        {
        }

        /// <inheritdoc/>
        protected override void CallAnalytics()
        {
        }

        /// <inheritdoc/>
        protected override void AppInitialization()
        {
            // Reads shared objects from the base application, so this must run after they are set
            // up. The service is resolved once and kept in the field.
            IContainer container = Bootstrapper.BuildDiContainer();
            _backupExecutionService = container.Resolve<BackupExecutionService>();
        }

        /// <inheritdoc/>
        protected override Window CreateMainWindow()
        {
            // No window is created. The backup runs without one and shows only notifications.
            return null!;
        }

        /// <inheritdoc/>
        protected override void ShowMainWindow()
        {
            // Shutdown happens later, from the notification close handlers in the service.
            _backupExecutionService!.DoBackup();
        }

        /// <summary>
        /// Closes the application.
        /// </summary>
        public static new void ShutDown()
        {
            Current.Shutdown();
        }

        /// <summary>
        /// Evaluates compiler features and overrides settings in <see cref="AppInformation"/>, if there are any flags set.
        /// AntiBrowserSpy.Backup skips compile flag evaluations and uses hardcoded values for features.
        /// </summary>
        /// <param name="appInformation">Initial app information's settings from settings dll file</param>
        /// <returns>Updated app configuration information</returns>
        private static AppInformation EvaluateCompilerFeatureFlags(AppInformation appInformation)
        {
            return AntiBrowserSpy.Commons.Helpers.CompilerFeatureFlagsEvaluator.Apply(appInformation);
        }
    }
}
