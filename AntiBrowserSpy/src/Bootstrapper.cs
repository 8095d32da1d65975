/*
 * Builds and holds the application's single Autofac container. It registers host bridges and
 * shared modules, the message hub, services, view models and converters, then swaps resource
 * placeholders for objects the container builds. App calls BuildDiContainer during initialization
 * and DisposeContainer on exit, and this static field links the two. Services marked AutoActivate
 * are created as soon as the container is built, even if nothing asks for them.
 */
using Autofac;
using AbDefault;
using AntiBrowserSpy.Commons.Composition;
using AntiBrowserSpy.Commons.ViewModel.ViewModels;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.View.Converters;

namespace AntiBrowserSpy;

/// <summary>
///     The Bootstrapper of the application
/// </summary>
internal static class Bootstrapper
{
    /// <summary>
    /// Null before the build and after disposal.
    /// </summary>
    private static IContainer? _container;

    /// <summary>
    /// Clearing the field makes a second call a no-op.
    /// </summary>
    internal static void DisposeContainer()
    {
        _container?.Dispose();
        _container = null;
    }

    /// <summary>
    /// Reads log, settings, language and notification manager from the running
    /// AbstractApplication, so those must be initialised first. The services that nothing injects
    /// but that must run start with the container; the converters and view models the resources
    /// name replace their placeholders before the main window is created.
    /// </summary>
    internal static IContainer BuildDiContainer()
    {
        var builder = new ContainerBuilder();
        // The settings are cast explicitly, so a settings object of another type throws
        // InvalidCastException here.
        builder.RegisterAppHostBridges(
            AbstractApplication.Log,
            AbstractApplication.AppInformation,
            (AppSettings)AbstractApplication.Settings,
            AbstractApplication.Language,
            AbstractApplication.NotificationManager,
            Application.Current.Dispatcher);
        builder.RegisterAppAdapters();
        builder.RegisterBrowserFactory();
        builder.RegisterTorroViaFactoryTypes();
        builder.RegisterTorroViaServices();
        builder.RegisterAppVariantInfoProvider(false, AbRegistration.AbRegistrationFacade.ApplicationType);

        // One hub per container, shared by App and every service that takes IMessageHub.
        builder.RegisterType<MessageHub>().As<IMessageHub>().SingleInstance();

        // Services
        builder.RegisterType<ApplicationShutdownService>().SingleInstance();
        // MinimizedMode is read once, at build time, and passed as the isMinimizedMode constructor
        // argument.
        builder.RegisterType<AbsNotificationService>().WithParameter("isMinimizedMode", AbstractApplication.MinimizedMode).SingleInstance().AutoActivate();
        builder.RegisterType<GuardService>().SingleInstance().AutoActivate();
        builder.RegisterType<BrowserCheckService>().SingleInstance();
        builder.RegisterType<StealthBrowserService>().SingleInstance();
        builder.RegisterType<BrowserManagementService>().As<IBrowserManagementService>().SingleInstance();
        builder.RegisterType<SessionBrowserSelectionService>().As<ISessionBrowserSelectionService>().SingleInstance();
        builder.RegisterType<StartupBlockingFlowCoordinator>().SingleInstance();
        builder.RegisterType<BackupPathWatcher>().SingleInstance().AutoActivate();
        builder.RegisterType<BrowserObserverServiceWatcher>().SingleInstance().AutoActivate();
        builder.RegisterType<MessageDialogService>().SingleInstance();
        builder.RegisterType<AutostartHelper>().As<IAutostartHelper>().SingleInstance();
        builder.RegisterType<ScoreService>().SingleInstance().AutoActivate();

        // Every class that declares a Factory delegate is built per call through it.
        builder.RegisterAssemblyTypes(typeof(Bootstrapper).Assembly)
            .Where(type => type.GetNestedTypes().Any(nested => nested.IsSubclassOf(typeof(Delegate)) && nested.Name.EndsWith("Factory")));
        // No SingleInstance, so each resolve creates a new view model.
        builder.RegisterType<BrowserActiveNotificationViewModel>();

        // The long-lived view models: the shared dialog host and every page.
        builder.RegisterType<MessageViewModel>().SingleInstance();
        // Its userEmail constructor argument is fixed at registration.
        builder.RegisterType<SettingsViewModel>().WithParameter("userEmail", string.Empty).SingleInstance();
        // Each registered as itself and as a single instance, so every page keeps its state for
        // the container's lifetime.
        builder.RegisterTypes(
                typeof(MainWindowViewModel), typeof(MainMenuViewModel), typeof(ActiveOverlayViewModel), typeof(GuardViewModel),
                typeof(ExtensionGalleryViewModel), typeof(DashboardViewModel), typeof(BrowserSettingsListViewModel),
                typeof(RecommendationSettingsListViewModel), typeof(CleaningViewModel), typeof(CookieDomainListViewModel),
                typeof(RecommendationCleaningListViewModel), typeof(CleaningSchedulerViewModel), typeof(BackupViewModel),
                typeof(DoCompleteBackupViewModel), typeof(BackupSchedulerViewModel), typeof(ApplicationSettingsViewModel),
                typeof(LanguageSelectorViewModel), typeof(SessionBrowserSelectionViewModel), typeof(SupportedBrowsersViewModel),
                typeof(DevViewModel))
            .SingleInstance();

        // The converters with constructor parameters.
        builder.RegisterTypes(
            typeof(BackupAgeConverter), typeof(BrowserDashboardProBadgeConverter), typeof(BrowserTypeToBrowserNameConverter),
            typeof(MessageViewTypeColorConverter), typeof(PurposeToIconBrushConverter), typeof(ScoreToColorConverter),
            typeof(SelectedViewToTitleConverter), typeof(ToggleButtonStyleConverter), typeof(WrongPasswordColorConverter));

        // Stored so DisposeContainer can release it.
        _container = builder.Build();

        // The first pass walks the application resources. The second accepts only dictionaries
        // whose source URI ends in ViewModels.xaml, ignoring case, and a null URI fails that test.
        ContainerResolvedResourceHelper.MaterializePlaceholders(_container, Application.Current.Resources);
        ContainerResolvedResourceHelper.MaterializePlaceholders(_container, Application.Current.Resources,
            uri => uri?.OriginalString.EndsWith("ViewModels.xaml", StringComparison.OrdinalIgnoreCase) == true);

        return _container;
    }
}
