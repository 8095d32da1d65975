/*
 * Builds the Autofac container for the backup executable. Objects already created by the running
 * application are bridged into the container, followed by the shared adapter, browser and service
 * registrations. The notification service, the settings endpoint, the notification view models and
 * the backup service are registered last. The built container is kept in a static field so that
 * DisposeContainer can release it.
 */
namespace AntiBrowserSpy.Backup
{
    using Autofac;
    using TorroVia.Core.Endpoint;
    using AntiBrowserSpy.Commons.Model;
    using AntiBrowserSpy.Commons.Composition;

    internal static class Bootstrapper
    {
        private static IContainer? _container;

        internal static void DisposeContainer()
        {
            _container?.Dispose();
            _container = null;
        }

        /// <summary>
        /// Reads log, settings, language and notification manager from the running
        /// AbstractApplication, so those must be initialised first.
        /// </summary>
        internal static IContainer BuildDiContainer()
        {
            var builder = new ContainerBuilder();
            // The casts require the base application's settings to be AppSettings and its language
            // to be an ILanguage. Any other type throws InvalidCastException here.
            builder.RegisterAppHostBridges(
                AbDefault.AbstractApplication.Log,
                AbDefault.AbstractApplication.AppInformation,
                (AppSettings)AbDefault.AbstractApplication.Settings,
                (AbLanguage.Interface.ILanguage)AbDefault.AbstractApplication.Language,
                AbDefault.AbstractApplication.NotificationManager,
                System.Windows.Application.Current.Dispatcher);
            builder.RegisterAppAdapters();
            builder.RegisterBrowserFactory();
            builder.RegisterTorroViaFactoryTypes();
            builder.RegisterTorroViaServices();
            builder.RegisterAppVariantInfoProvider(false, AbRegistration.AbRegistrationFacade.ApplicationType);

            var uiTranslations = new System.Collections.Generic.Dictionary<string, string>
            {
                { "AppNameString", "AntiBrowserSpy.Backup.AppName" }
            };

            // Parameters are matched by name with NotificationService's constructor.
            builder
                .RegisterType<AntiBrowserSpy.Commons.Service.NotificationService>()
                .WithParameter("translationKeys", uiTranslations)
                .WithParameter("showStartNotification", false)
                .SingleInstance();

            // Binds the endpoint factory to the file name BackupSettings.json. Because it is a
            // single instance, every consumer of StorageEndpoint<ScheduledBackupSettings> shares
            // this one endpoint.
            builder.Register(ctx => ctx.Resolve<StorageEndpoint<ScheduledBackupSettings>.Factory>().Invoke("BackupSettings.json")).SingleInstance();

            builder.RegisterType<AntiBrowserSpy.Commons.ViewModel.ViewModels.BrowserActiveNotificationViewModel>();
            builder.RegisterType<AntiBrowserSpy.Backup.ViewModel.ViewModels.BackupFinishedNotificationViewModel>();
            // Registered as a single instance, so the resolve in App and any other dependency on
            // it get the same service and therefore the same settings object.
            builder.RegisterType<AntiBrowserSpy.Backup.Service.BackupExecutionService>().SingleInstance();

            _container = builder.Build();

            return _container;
        }
    }
}
