/*
 * Builds the Autofac container for the cleanup process. It bridges the already initialized static
 * application state into the container, adds the shared adapter, browser and service
 * registrations, and then adds this process's notification service, settings storage endpoint,
 * view models and execution service. The container is kept in a static field so DisposeContainer
 * can release it. Calling BuildDiContainer again overwrites that field without disposing the
 * earlier container.
 */
using Autofac;
using AntiBrowserSpy.Commons.Composition;

namespace AntiBrowserSpy.Cleanup
{
    internal static class Bootstrapper
    {
        private static IContainer _container;

        internal static void DisposeContainer()
        {
            _container?.Dispose();
            _container = null;
        }
        
        internal static IContainer BuildDiContainer()
        {
            var builder = new ContainerBuilder();
            // Settings must be an AppSettings and Language an ILanguage, or these casts throw
            // InvalidCastException.
            builder.RegisterAppHostBridges(
                AbDefault.AbstractApplication.Log,
                AbDefault.AbstractApplication.AppInformation,
                (AntiBrowserSpy.Commons.Model.AppSettings)AbDefault.AbstractApplication.Settings,
                (AbLanguage.Interface.ILanguage)AbDefault.AbstractApplication.Language,
                AbDefault.AbstractApplication.NotificationManager,
                System.Windows.Application.Current.Dispatcher);
            builder.RegisterAppAdapters();
            builder.RegisterBrowserFactory();
            builder.RegisterTorroViaFactoryTypes();
            builder.RegisterTorroViaServices();
            builder.RegisterAppVariantInfoProvider(false, AbRegistration.AbRegistrationFacade.ApplicationType);
            
            // This maps the key AppNameString to this process's translation key for the app name.
            var uiTranslations = new System.Collections.Generic.Dictionary<string, string>
            {
                { "AppNameString", "AntiBrowserSpy.Cleaning.AppName" }
            };
            
            // The WithParameter names must match NotificationService's constructor parameter names
            // to take effect; start notifications are turned off.
            builder
                .RegisterType<AntiBrowserSpy.Commons.Service.NotificationService>()
                .WithParameter("translationKeys", uiTranslations)
                .WithParameter("showStartNotification", false)
                .SingleInstance();
            
            // One shared storage endpoint for ScheduledCleanupSettings is backed by
            // CleanupSettings.json and created through Autofac's generated Factory delegate.
            builder.Register(ctx => ctx.Resolve<TorroVia.Core.Endpoint.StorageEndpoint<Commons.Model.ScheduledCleanupSettings>.Factory>().Invoke("CleanupSettings.json")).SingleInstance();
           
            // These view models are per-dependency registrations, and Autofac supplies their
            // Factory delegates from them.
            builder.RegisterType<AntiBrowserSpy.Commons.ViewModel.ViewModels.BrowserActiveNotificationViewModel>();
            builder.RegisterType<AntiBrowserSpy.Cleanup.ViewModel.ViewModels.CleaningResultViewModel>();
            builder.RegisterType<AntiBrowserSpy.Cleanup.ViewModel.ViewModels.CleaningFinishedNotificationViewModel>();
            builder.RegisterType<AntiBrowserSpy.Cleanup.Service.CleanupExecutionService>().SingleInstance();
            
            _container = builder.Build();

            return _container;
        }
    }
}
