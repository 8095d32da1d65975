using System;
using System.Linq;
using AbRegistration;
using AlbeLix.Helpers;
using AlbeLix.Models.Enums;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.ViewModels;
using Easy.MessageHub;
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using Xunit;

namespace AntiBrowserSpy.Tests.App
{
    /// <summary>
    /// The main program's jobs through its services and view models, where they run without WPF.
    /// Firefox and T-Online are made-up profiles; every other browser is not installed.
    /// </summary>
    public class MainProgramTests
    {
        private static MainProgram WithFirefoxAndTOnline()
        {
            var app = new MainProgram();
            app.Program.Install(BrowserType.Firefox).CreateDatabase("cookies.sqlite", "CREATE TABLE moz_cookies (host TEXT)",
                "INSERT INTO moz_cookies VALUES ('.example.org'), ('.tracker.net')");
            app.Program.Install(BrowserType.TOnline);
            return app;
        }

        [Fact]
        public void TheFreeEditionLimitsTheSessionToTheOneBrowserChosen()
        {
            using var app = WithFirefoxAndTOnline();
            var session = app.Resolve<ISessionBrowserSelectionService>();
            var confirmed = 0;
            session.SessionBrowserConfirmed += (_, _) => confirmed++;

            Assert.True(session.RequiresStartupSelection);
            Assert.Empty(session.GetAllowedInstalledBrowserTypes());
            session.ConfirmSelection(BrowserType.Chrome);
            Assert.False(session.IsChosen);

            session.ConfirmSelection(BrowserType.TOnline);
            session.ConfirmSelection(BrowserType.Firefox);
            Assert.Equal(new[] { BrowserType.TOnline }, session.GetAllowedInstalledBrowserTypes());
            Assert.True(session.IsBrowserProGated(BrowserType.Firefox));
            Assert.False(session.RequiresStartupSelection);
            Assert.Equal(1, confirmed);
        }

        [Fact]
        public void OneInstalledBrowserIsChosenUnaskedAndThePaidEditionAllowsEvery()
        {
            using (var app = new MainProgram())
            {
                app.Program.Install(BrowserType.Firefox);
                Assert.Equal(BrowserType.Firefox, app.Resolve<ISessionBrowserSelectionService>().SessionBrowserType);
            }

            try
            {
                AbRegistrationFacade.SetStateForTest(ApplicationType.Full, 365);
                using var app = WithFirefoxAndTOnline();
                var session = app.Resolve<ISessionBrowserSelectionService>();
                session.ConfirmSelection(BrowserType.Firefox);
                Assert.False(session.IsChosen || session.RequiresStartupSelection);
                Assert.Equal(new[] { BrowserType.Firefox, BrowserType.TOnline }, session.GetAllowedInstalledBrowserTypes().OrderBy(t => t));
            }
            finally
            {
                AbRegistrationFacade.SetStateForTest(ApplicationType.Free, 0);
            }
        }

        [Fact]
        public void TheBrowserListSkipsTypesTheFactoryDoesNotBuildAndOrdersTheInstalledFirst()
        {
            using var app = new MainProgram();
            app.Program.Install(BrowserType.TOnline);
            var browsers = app.Resolve<IBrowserManagementService>();

            var types = browsers.GetAllBrowsers().Select(b => b.BrowserType).ToList();
            Assert.Contains(BrowserType.Chrome, types);
            Assert.DoesNotContain(BrowserType.LibreWolf, types);
            Assert.DoesNotContain(BrowserType.Tor, types);
            Assert.Equal(BrowserType.TOnline, Assert.Single(browsers.GetAllInstalledBrowsers()).BrowserType);
            Assert.Equal(BrowserType.TOnline, browsers.GetAllBrowsersOrdered()[0].BrowserType);
        }

        [Fact]
        public void ProtectedCookieDomainsAreSavedAndReadBack()
        {
            using var app = WithFirefoxAndTOnline();
            var list = app.Resolve<CookieDomainListViewModel>();
            Assert.Equal(new[] { "obrotia.de" }, list.ProtectedCookieDomains.Select(d => d.Name));

            Assert.Equal(new[] { "example.org", "tracker.net" }, list.UnprotectedCookieDomains.Select(d => d.Name).OrderBy(d => d));
            list.UnprotectedCookieDomains.Single(d => d.Name == "example.org").IsSelected = true;
            list.ProtectSelectedDomainsCommand.Execute(null);

            Assert.Equal("obrotia.de,example.org", AppSettings.Load(app.Program.Settings.SettingsPath).ProtectedCookieDomains);
            var reopened = app.Resolve<CookieDomainListViewModel>();
            Assert.Equal(new[] { "obrotia.de", "example.org" }, reopened.ProtectedCookieDomains.Select(d => d.Name));
            Assert.Equal("tracker.net", Assert.Single(reopened.UnprotectedCookieDomains).Name);
        }

        [Fact]
        public void AScheduledBackupIsStoredWithItsBrowsersAndPassword()
        {
            using var app = WithFirefoxAndTOnline();
            var scheduler = app.Resolve<BackupSchedulerViewModel>();
            Assert.DoesNotContain(scheduler.BrowserList, b => b.IsChecked);
            Assert.False(scheduler.CreateTaskCommand.CanExecute(null));

            scheduler.BrowserList.Single(b => b.BrowserType == BrowserType.Firefox).IsChecked = true;
            scheduler.Password = "secret";
            Assert.False(scheduler.CreateTaskCommand.CanExecute(null));
            Assert.True(scheduler.ShowWrongPasswordHint);
            scheduler.PasswordRepeated = "secret";
            Assert.True(scheduler.CreateTaskCommand.CanExecute(null));
            scheduler.CreateTaskCommand.Execute(null);

            var stored = app.Program.Store<ScheduledBackupSettings>("BackupSettings.json").Read();
            Assert.True(stored.TaskActive && scheduler.BackupTaskActive);
            Assert.Equal(new[] { BrowserType.Firefox }, stored.BrowserTypes);
            Assert.Equal("secret", stored.GetDecryptedPassword());
            Assert.Null(stored.ScheduleIntervalSetting.LastExecution);
        }

        /// <summary>
        /// DoCompleteBackupViewModel and BackupMetaDataViewModel need WPF (their dialogs, a
        /// Dispatcher); this makes the BackupService calls they make inside their progress dialogs,
        /// with the browsers they take, and reads the backup state as their InteractionNeeded does.
        /// </summary>
        [Fact]
        public void AManualBackupOfTheSessionBrowserIsCurrentForAWeekAndRestores()
        {
            using var app = WithFirefoxAndTOnline();
            var browsers = app.Resolve<IBrowserManagementService>();
            var session = app.Resolve<ISessionBrowserSelectionService>();
            var backupService = app.Resolve<BackupService>();
            session.ConfirmSelection(BrowserType.Firefox);
            var allowed = browsers.GetAllowedInstalledBrowsers(session);
            Assert.False(backupService.HasCurrentBackup(allowed));

            Assert.True(backupService.CreateBackup(allowed.Select(b => b.GetBrowser()).ToList(), "pw", false));
            Assert.True(backupService.HasCurrentBackup(allowed));
            Assert.False(backupService.HasCurrentBackup(browsers.GetAllInstalledBrowsers()));
            using (new DateTimeProviderContext(DateTime.UtcNow.AddDays(7)))
            {
                Assert.False(backupService.HasCurrentBackup(allowed));
            }

            var backup = Assert.Single(backupService.GetBackups());
            Assert.False(backup.IsAutomatic);
            var request = backup.BrowserVersions.Keys.Select(t => new RestoreDataRequest(
                browsers.GetBrowserViewModelByBrowserType(t).GetBrowser(), backup.GetBackupDataTypes(t))).ToList();
            Assert.Equal(RestoreResult.PasswordFailure, backupService.RestoreBackup(backup, request, "wrong"));
            Assert.Equal(RestoreResult.Success, backupService.RestoreBackup(backup, request, "pw"));
        }

        /// <summary>
        /// The recommendation view models' own Toggle, Value and the list's Reset publish through
        /// PublishOnUIThread (WPF); their service calls are made here and the events published as
        /// PublishOnUIThread publishes them without an Application.
        /// </summary>
        [Fact]
        public void AChangedRecommendationShowsAsChangedUntilReset()
        {
            using var app = new MainProgram();
            var recommendations = app.Resolve<RecommendationService>();
            var hub = app.Resolve<IMessageHub>();
            var create = app.Resolve<RecommendationSettingViewModel.Factory>();
            var (doNotTrack, webRtc, pings) = (create(SettingType.EnableDoNotTrack), create(SettingType.WebRtcIpHandlingPolicy), create(SettingType.BlockPings));
            Assert.True(doNotTrack.HasToggle && doNotTrack.IsEnabled && doNotTrack.IsSetToRecommendation);
            Assert.False(webRtc.HasToggle);

            recommendations.SetBoolRecommendation(SettingType.EnableDoNotTrack, false);
            hub.Publish(new RecommendationChangedEvent(SettingType.EnableDoNotTrack));
            recommendations.SetIntRecommendation(SettingType.WebRtcIpHandlingPolicy, 0);
            hub.Publish(new RecommendationChangedEvent(SettingType.WebRtcIpHandlingPolicy));
            Assert.False(doNotTrack.IsEnabled || doNotTrack.IsSetToRecommendation || webRtc.IsSetToRecommendation);
            Assert.Equal(0, webRtc.Value);
            Assert.True(pings.IsSetToRecommendation);
            Assert.False(create(SettingType.EnableDoNotTrack).IsEnabled);

            recommendations.ResetToDefault();
            foreach (var changed in new[] { doNotTrack, webRtc, pings }.Where(x => !x.IsSetToRecommendation))
            {
                hub.Publish(new RecommendationChangedEvent(changed.SettingType));
            }

            Assert.True(doNotTrack.IsEnabled && doNotTrack.IsSetToRecommendation && webRtc.IsSetToRecommendation);
        }
    }
}
