using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AbLog;
using AbLog.Commons.Enumerations;
using AbLog.Commons.Interfaces;
using AlbeLix.Models;
using AntiBrowserSpy.Commons.Composition;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.ViewModel.ViewModels;
using AntiBrowserSpy.Tests.Gecko;
using Autofac;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;

namespace AntiBrowserSpy.Tests.Commons
{
    /// <summary>
    /// The container the Backup and Cleanup programs build from Composition's registrations, with
    /// the host's log, app information and settings registered as RegisterAppHostBridges does (it
    /// also takes WPF's dispatcher and notification manager). The settings file, and so the data
    /// folder, is in a temporary folder; the browsers are Gecko profiles in temporary folders.
    /// </summary>
    public sealed class ProgramContainer : IDisposable
    {
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public TempFolder DataFolder { get; } = new TempFolder();
        public AppSettings Settings { get; }
        public IContainer Container { get; }

        /// <param name="register">Registrations a program's Bootstrapper adds to Composition's.</param>
        public ProgramContainer(Action<ContainerBuilder> register = null)
        {
            Settings = new AppSettings(DataFolder.File("Settings.json"));
            var appInformation = new AppInformation { CompanyName = "Obrotia", AppName = "AntiBrowserSpy Backup", Title = "AntiBrowserSpy Backup" };
            var builder = new ContainerBuilder();
            builder.RegisterInstance(new Log(appInformation, "1", AbLogLevel.INFO, DataFolder.File("log.txt"))).As<IAbLog>().As<ICytaLin>();
            builder.RegisterInstance(appInformation);
            builder.RegisterInstance(Settings).As<AppSettings>().As<IAppSettings>();
            builder.RegisterBrowserFactory();
            builder.RegisterTorroViaFactoryTypes();
            builder.RegisterTorroViaServices();
            builder.RegisterType<BrowserActiveNotificationViewModel>();
            register?.Invoke(builder);
            Container = builder.Build();
        }

        public StorageEndpoint<T> Store<T>(string fileName) where T : new() => Container.Resolve<StorageEndpoint<T>.Factory>()(fileName);

        /// <summary>
        /// A profile of the browser, found through the browser paths the program stores.
        /// </summary>
        public GeckoProfileFixture Install(BrowserType browserType)
        {
            var profile = new GeckoProfileFixture();
            _disposables.Add(profile);
            var storage = Container.Resolve<BrowserStorageService>();
            storage.SetProfilesPath(browserType, profile.ProfilesPath);
            storage.SetExecutablePath(browserType, profile.Folder.File("firefox.exe"));
            return profile;
        }

        /// <summary>
        /// A process with the T-Online browser's name, so that browser runs until it is closed.
        /// </summary>
        public Process RunTOnline()
        {
            var executable = DataFolder.File("Browser7");
            File.Copy("/bin/sleep", executable, true);
            var process = Process.Start(executable, "60");
            _disposables.Add(process);
            return process;
        }

        /// <summary>
        /// The browsers a run takes, as BackupExecutionService and CleanupExecutionService build
        /// them: the chosen types the factory makes and that are installed.
        /// </summary>
        public List<IBrowser> ChosenBrowsers(ScheduledSettingsBase settings)
        {
            var browserFactory = Container.Resolve<IBrowserFactory>();
            return settings.BrowserTypes.Select(browserFactory.CreateBrowser).Where(x => x != null && x.IsInstalled()).ToList();
        }

        public void Dispose()
        {
            foreach (var disposable in _disposables)
            {
                if (disposable is Process { HasExited: false } process)
                {
                    process.Kill();
                    process.WaitForExit();
                }

                disposable.Dispose();
            }

            Container.Dispose();
            DataFolder.Dispose();
        }
    }
}
