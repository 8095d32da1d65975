using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AbRegistration;
using AntiBrowserSpy.Commons.Composition;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.Tests.Commons;
using AntiBrowserSpy.ViewModel.ViewModels;
using Autofac;
using Easy.MessageHub;

namespace AntiBrowserSpy.Tests.App
{
    /// <summary>
    /// The main program's services and view models that run without WPF, registered as
    /// Bootstrapper.BuildDiContainer registers them, on ProgramContainer's services. The edition is
    /// read from the registration state when the parts are first resolved. BrowserViewModel is
    /// built through its own constructor that publishes nothing: the full one publishes through
    /// PublishOnUIThread, which loads WPF. The language answers every key with the key, as
    /// AbLanguage's Language does for a key it has no text for (its dictionaries are WPF's).
    /// </summary>
    public sealed class MainProgram : IDisposable
    {
        private ILifetimeScope _scope;

        public ProgramContainer Program { get; } = new ProgramContainer();

        public T Resolve<T>() => Scope.Resolve<T>();

        private ILifetimeScope Scope => _scope ??= Program.Container.BeginLifetimeScope(builder =>
        {
            builder.RegisterInstance(new KeyLanguage()).As<ILanguage>();
            builder.RegisterType<MessageHub>().As<IMessageHub>().SingleInstance();
            builder.RegisterAppVariantInfoProvider(false, AbRegistrationFacade.ApplicationType);
            builder.Register<BrowserViewModel.Factory>(c =>
            {
                var (log, hub, language) = (c.Resolve<IAbLog>(), c.Resolve<IMessageHub>(), c.Resolve<ILanguage>());
                return browser => new BrowserViewModel(log, hub, language, browser, browser.IsInstalled(), false);
            });
            builder.RegisterType<BrowserManagementService>().As<IBrowserManagementService>().SingleInstance();
            builder.RegisterType<SessionBrowserSelectionService>().As<ISessionBrowserSelectionService>().SingleInstance();
            builder.RegisterType<AutostartHelper>().As<IAutostartHelper>().SingleInstance();
            builder.RegisterTypes(typeof(BrowserSelectionViewModel), typeof(ScheduleIntervalSettingViewModel), typeof(ScheduledTaskViewModel),
                typeof(RecommendationSettingViewModel), typeof(CookieDomainListViewModel), typeof(BackupSchedulerViewModel));
        });

        public void Dispose()
        {
            _scope?.Dispose();
            Program.Dispose();
        }

        private sealed class KeyLanguage : ILanguage
        {
            public event Action<LanguageMeta> LanguageChanged { add { } remove { } }
            public IEnumerable<LanguageMeta> Languages => Array.Empty<LanguageMeta>();
            public LanguageMeta SelectedLanguage => null;
            public bool IsGermanSelected => false;
            public string GetTranslation(string key) => key;
            public Task SetLanguage(LanguageMeta language) => Task.CompletedTask;
        }
    }
}
