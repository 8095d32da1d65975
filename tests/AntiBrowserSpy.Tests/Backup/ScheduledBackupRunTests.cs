using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.ViewModel.ViewModels;
using AntiBrowserSpy.Tests.Commons;
using Autofac;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using Xunit;

namespace AntiBrowserSpy.Tests.Backup
{
    /// <summary>
    /// The Backup program's run, through the calls BackupExecutionService makes (it needs WPF's
    /// dispatcher and tray icon): BackupSettings.json as the main program writes it, the chosen
    /// installed browsers, the answer to the running-browser notification, the backup.
    /// </summary>
    public class ScheduledBackupRunTests
    {
        private static ScheduledBackupSettings Schedule(ProgramContainer program, params BrowserType[] browserTypes)
        {
            var settings = new ScheduledBackupSettings { TaskActive = true, BrowserTypes = browserTypes.ToList() };
            settings.SetEncryptedPassword("secret");
            program.Store<ScheduledBackupSettings>("BackupSettings.json").Write(settings);
            return program.Store<ScheduledBackupSettings>("BackupSettings.json").Read();
        }

        private static List<BrowserType> BackedUp(ProgramContainer program) =>
            program.Container.Resolve<BackupService>().GetBackups().SelectMany(b => b.BrowserVersions.Keys).OrderBy(t => t).ToList();

        [Fact]
        public void TheStoreTheBootstrappersRegisterIsBackupSettingsInTheDataFolder()
        {
            using var program = new ProgramContainer(builder =>
                builder.Register(ctx => ctx.Resolve<StorageEndpoint<ScheduledBackupSettings>.Factory>().Invoke("BackupSettings.json")).SingleInstance());

            var store = program.Container.Resolve<StorageEndpoint<ScheduledBackupSettings>>();

            Assert.True(store.Write(new ScheduledBackupSettings { TaskActive = true, BrowserTypes = { BrowserType.Firefox } }));
            Assert.True(File.Exists(program.DataFolder.File("BackupSettings.json")));
            Assert.Equal(new[] { BrowserType.Firefox }, store.Read().BrowserTypes);
        }

        [Fact]
        public void ARunBacksUpTheChosenInstalledBrowsersWithTheStoredPassword()
        {
            using var program = new ProgramContainer();
            var firefox = program.Install(BrowserType.Firefox);
            firefox.CreateDatabase("cookies.sqlite", "CREATE TABLE moz_cookies (host TEXT)", "INSERT INTO moz_cookies VALUES ('.example.org')");
            var settings = Schedule(program, BrowserType.Firefox, BrowserType.TOnline, BrowserType.LibreWolf);
            Assert.DoesNotContain("secret", File.ReadAllText(program.DataFolder.File("BackupSettings.json")));

            var browsers = program.ChosenBrowsers(settings);
            Assert.DoesNotContain(browsers, b => b.IsActive());
            var backupService = program.Container.Resolve<BackupService>();
            Assert.True(backupService.CreateBackup(browsers, settings.GetDecryptedPassword(), true));

            var backup = Assert.Single(backupService.GetBackups());
            Assert.Equal(new[] { BrowserType.Firefox }, backup.BrowserVersions.Keys);
            Assert.True(backup.HasPassword && backup.IsAutomatic);
            Assert.StartsWith(program.DataFolder.File("Backups"), backup.FilePath);
            var request = new List<RestoreDataRequest> { new RestoreDataRequest(browsers[0], new List<BackupDataType> { BackupDataType.Cookie }) };
            Assert.Equal(RestoreResult.Success, backupService.RestoreBackup(backup, request, "secret"));
        }

        /// <summary>
        /// T-Online runs; the notification asks about it and the answer decides: on Close the
        /// running browsers are closed, then every browser that does not run is backed up.
        /// </summary>
        private static async Task<BrowserActiveNotificationResult> Answer(ProgramContainer program, ScheduledBackupSettings settings, Action<BrowserActiveNotificationViewModel> answer)
        {
            var browsers = program.ChosenBrowsers(settings);
            Assert.Contains(browsers, b => b.IsActive());
            var viewModel = program.Container.Resolve<BrowserActiveNotificationViewModel.Factory>()(new BrowserActiveNotificationSettings
            {
                Browsers = browsers.Where(x => x.IsActive()),
                ShowCloseBrowserButton = true,
                ShowCancelButton = true
            });
            var result = new TaskCompletionSource<BrowserActiveNotificationResult>();
            viewModel.Result += r => result.TrySetResult(r);

            answer(viewModel);
            var answered = await result.Task.WaitAsync(TimeSpan.FromSeconds(10));
            if (answered == BrowserActiveNotificationResult.Close || answered == BrowserActiveNotificationResult.AllBrowserClosed)
            {
                foreach (IBrowser browser in browsers.Where(x => x.IsActive()).ToList())
                {
                    browser.CloseBrowser();
                }
            }

            if (browsers.Any(x => !x.IsActive()))
            {
                program.Container.Resolve<BackupService>().CreateBackup(browsers.Where(x => !x.IsActive()).ToList(), settings.GetDecryptedPassword(), true);
            }

            return answered;
        }

        [Fact]
        public async Task ARunningBrowserIsClosedOrSkippedAsTheAnswerSays()
        {
            using var program = new ProgramContainer();
            program.Install(BrowserType.Firefox);
            program.Install(BrowserType.TOnline);
            var settings = Schedule(program, BrowserType.Firefox, BrowserType.TOnline);
            var tonline = program.RunTOnline();

            Assert.Equal(BrowserActiveNotificationResult.Cancel, await Answer(program, settings, vm => vm.CancelCommand.Execute(null)));
            Assert.False(tonline.HasExited);
            Assert.Equal(new[] { BrowserType.Firefox }, BackedUp(program));

            Assert.Equal(BrowserActiveNotificationResult.Close, await Answer(program, settings, vm => vm.CloseCommand.Execute(null)));
            Assert.True(tonline.WaitForExit(10000));
            Assert.Equal(new[] { BrowserType.Firefox, BrowserType.Firefox, BrowserType.TOnline }, BackedUp(program));
        }

        [Fact]
        public async Task ABrowserTheUserClosesEndsTheQuestionAndIsBackedUp()
        {
            using var program = new ProgramContainer();
            program.Install(BrowserType.TOnline);
            var settings = Schedule(program, BrowserType.TOnline);
            var tonline = program.RunTOnline();

            Assert.Equal(BrowserActiveNotificationResult.AllBrowserClosed, await Answer(program, settings, _ => tonline.Kill()));
            Assert.Equal(new[] { BrowserType.TOnline }, BackedUp(program));
        }

        [Fact]
        public async Task WithEveryBrowserRunningNothingIsBackedUp()
        {
            using var program = new ProgramContainer();
            program.Install(BrowserType.TOnline);
            var settings = Schedule(program, BrowserType.TOnline);
            program.RunTOnline();

            await Answer(program, settings, vm => vm.CancelCommand.Execute(null));
            Assert.Empty(BackedUp(program));
        }

        [Fact]
        public void AnUnreachableBackupFolderIsReplacedByTheDataFoldersBackups()
        {
            using var program = new ProgramContainer();
            program.Install(BrowserType.Firefox);
            program.Settings.BackupPath = " ";
            var settings = Schedule(program, BrowserType.Firefox);

            program.Container.Resolve<BackupService>().CreateBackup(program.ChosenBrowsers(settings), settings.GetDecryptedPassword(), true);

            Assert.Equal(program.DataFolder.File("Backups"), program.Settings.BackupPath);
            Assert.Single(Directory.GetFiles(program.Settings.BackupPath, "Backup_*.zip"));
            Assert.Equal(program.Settings.BackupPath, AppSettings.Load(program.Settings.SettingsPath).BackupPath);
        }
    }
}
