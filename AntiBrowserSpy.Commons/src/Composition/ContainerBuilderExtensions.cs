using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AbNotification;
using AlbeLix.Helpers;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using AlbeLix.Models.Enums;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using Autofac;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Storage;
using TorroVia.Core.Service;

namespace AntiBrowserSpy.Commons.Composition
{
    /// <summary>
    /// The registrations the three programs share. Their data (storage files, default backup
    /// folder) lives in the folder of the settings file, which is the same for all three, since the
    /// Backup and Cleanup programs give their AppInformation a name of their own.
    /// </summary>
    public static class ContainerBuilderExtensions
    {
        private const int _maxAutomaticBackups = 5;

        /// <summary>
        /// What the running application has set up before the container: log (also as the
        /// browsers' ICytaLin), app information, settings (also as IAppSettings), language,
        /// notification manager and the UI dispatcher.
        /// </summary>
        public static void RegisterAppHostBridges(this ContainerBuilder builder, IAbLog log, AppInformation appInformation, AppSettings appSettings,
            ILanguage language, NotificationManager notificationManager, Dispatcher dispatcher)
        {
            builder.RegisterInstance(log).As<IAbLog>().As<ICytaLin>();
            builder.RegisterInstance(appInformation);
            builder.RegisterInstance(appSettings).As<AppSettings>().As<IAppSettings>();
            builder.RegisterInstance(language).As<ILanguage>();
            builder.RegisterInstance(notificationManager);
            builder.RegisterInstance(dispatcher);
        }

        public static void RegisterAppAdapters(this ContainerBuilder builder)
        {
            builder.RegisterType<ApplicationPathHelperAdapter>().As<IAppPathProvider>().SingleInstance();
            builder.RegisterType<ApplicationResourceProvider>().As<IAppResourceProvider>().SingleInstance();
        }

        public static void RegisterBrowserFactory(this ContainerBuilder builder)
        {
            builder.RegisterType<BrowserFactory>().As<IBrowserFactory>().SingleInstance();
        }

        /// <summary>
        /// StorageEndpoint&lt;T&gt;.Factory(fileName) gives a store in the data folder, and
        /// BackupEndpoint.Factory(backupPath) a backup folder. The store factory builds the store
        /// itself, so a program may register its store as StorageEndpoint&lt;T&gt; through it.
        /// </summary>
        public static void RegisterTorroViaFactoryTypes(this ContainerBuilder builder)
        {
            builder.RegisterGeneric((context, types) => typeof(ContainerBuilderExtensions)
                    .GetMethod(nameof(CreateStorageFactory), BindingFlags.NonPublic | BindingFlags.Static)
                    .MakeGenericMethod(types)
                    .Invoke(null, new object[] { context.Resolve<IAbLog>(), GetDataFolder(context.Resolve<AppSettings>()) }))
                .As(typeof(StorageEndpoint<>.Factory));
            builder.RegisterType<BackupEndpoint>();
        }

        private static StorageEndpoint<T>.Factory CreateStorageFactory<T>(IAbLog log, string dataFolder) where T : new() =>
            fileName => new StorageEndpoint<T>(log, dataFolder, fileName);

        /// <summary>
        /// The TorroVia services, one each: browser paths, recommendations and cookie statistics in
        /// their stores, backups in the settings' backup folder, and a started observer of the
        /// installed browsers.
        /// </summary>
        public static void RegisterTorroViaServices(this ContainerBuilder builder)
        {
            builder.Register(context => new BrowserStorageService(context.Resolve<IAbLog>(),
                context.Resolve<StorageEndpoint<BrowserStorage>.Factory>()("browserstorage.json"))).SingleInstance();
            builder.Register(context => new RecommendationService(context.Resolve<IAbLog>(),
                context.Resolve<StorageEndpoint<RecommendationStorage>.Factory>()("recommendations.json"))).SingleInstance();
            builder.Register(context => new CookieStatisticsService(context.Resolve<IAbLog>(),
                context.Resolve<StorageEndpoint<CookieStatisticsStorage>.Factory>()("cookiestatistics.json"))).SingleInstance();
            builder.Register(context => CreateBackupService(context.Resolve<IAbLog>(), context.Resolve<AppSettings>())).SingleInstance();
            builder.Register(context =>
            {
                var browserFactory = context.Resolve<IBrowserFactory>();
                var installedBrowsers = Enum.GetValues<BrowserType>().Select(browserFactory.CreateBrowser)
                    .Where(browser => browser != null && browser.IsInstalled())
                    .ToList();
                var browserObserverService = new BrowserObserverService(context.Resolve<IAbLog>(), installedBrowsers);
                browserObserverService.Start();
                return browserObserverService;
            }).SingleInstance();
        }

        /// <summary>
        /// The edition's limits from the registration state the program got at its start.
        /// </summary>
        public static void RegisterAppVariantInfoProvider(this ContainerBuilder builder, bool isCoBrand, ApplicationType applicationType)
        {
            builder.Register(context => new ApplicationVariantInfoProvider(context.Resolve<AppInformation>(), isCoBrand, applicationType))
                .As<IAppVariantInfoProvider>()
                .SingleInstance();
        }

        private static string GetDataFolder(AppSettings appSettings) => Path.GetDirectoryName(appSettings.SettingsPath);

        /// <summary>
        /// A backup folder that is missing and can't be made is replaced by "Backups" in the data
        /// folder, and the settings keep that.
        /// </summary>
        private static BackupService CreateBackupService(IAbLog log, AppSettings appSettings)
        {
            BackupEndpoint backupEndpoint;
            try
            {
                backupEndpoint = new BackupEndpoint(log, appSettings.BackupPath);
            }
            catch (DirectoryNotFoundException e)
            {
                log?.Error("Error while creating BackupEndpoint. Trying with default storage path", e);
                appSettings.BackupPath = Path.Combine(GetDataFolder(appSettings), "Backups");
                appSettings.Save();
                backupEndpoint = new BackupEndpoint(log, appSettings.BackupPath);
            }

            return new BackupService(backupEndpoint, _maxAutomaticBackups, log);
        }
    }
}
