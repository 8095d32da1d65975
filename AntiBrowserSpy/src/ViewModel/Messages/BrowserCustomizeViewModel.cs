/*
 * Lets the user edit a browser's executable and profiles paths in a dialog. The constructor copies
 * both paths from BrowserViewModel into working properties. The commands change only these copies,
 * through file and folder dialogs, default lookups, or by picking the process behind the next
 * foreground window. Only Apply writes the pair back through UpdatePaths and closes the dialog,
 * while Cancel closes it and discards the edits.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using TorroVia.Core.Enums;
using AbLog.Commons.Interfaces;
using AlbeLix.Commands;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.ViewModel.ViewModels;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class BrowserCustomizeViewModel : MessageContentViewModelBase
    {
        private readonly BrowserViewModel _browserViewModel;
        private readonly Action _closeMessageViewAction;

        /// <summary>
        /// Working copies; the browser view model is not changed until Apply.
        /// </summary>
        private string _executablePath;
        private string _profilesPath;

        public string ExecutablePath
        {
            get => _executablePath;
            set => SetProperty(ref _executablePath, value);
        }

        public string ProfilesPath
        {
            get => _profilesPath;
            set => SetProperty(ref _profilesPath, value);
        }

        public BrowserType BrowserType => _browserViewModel.BrowserType;

        public ICommand ApplyCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand FindProfilePathCommand { get; }
        public ICommand ResetCommand { get; }
        public ICommand SelectExecutablePathCommand { get; }
        public ICommand SelectProfilesPathCommand { get; }

        public ICommand SelectWindowCommand { get; }

        public BrowserCustomizeViewModel(IAbLog log, BrowserViewModel browserViewModel, Action closeMessageViewAction) : base(log)
        {
            _browserViewModel = browserViewModel;
            ExecutablePath = browserViewModel.ExecutablePath;
            ProfilesPath = browserViewModel.ProfilesPath;
            _closeMessageViewAction = closeMessageViewAction;
            ApplyCommand = new RelayCommand(Apply);
            CancelCommand = new RelayCommand(Cancel);
            FindProfilePathCommand = new RelayCommand(FindProfilePath);
            ResetCommand = new RelayCommand(Reset);
            SelectExecutablePathCommand = new RelayCommand(SelectExecutablePath);
            SelectProfilesPathCommand = new RelayCommand(SelectProfilesPath);
            SelectWindowCommand = new RelayCommand(async x => await SelectWindow());
        }

        private void Apply(object obj)
        {
            // Both paths are written back in one call, and the dialog closes only after that.
            _browserViewModel.UpdatePaths(ExecutablePath, ProfilesPath);
            _closeMessageViewAction();
        }

        private void Cancel(object obj)
        {
            _closeMessageViewAction();
        }

        /// <summary>
        /// Replaces only the profiles path with its default; Reset also restores the executable
        /// path.
        /// </summary>
        private void FindProfilePath(object obj)
        {
            ProfilesPath = _browserViewModel.GetDefaultProfilesPath();
        }

        private void Reset(object obj)
        {
            ExecutablePath = _browserViewModel.GetDefaultExecutablePath();
            ProfilesPath = _browserViewModel.GetDefaultProfilesPath();
        }

        private void SelectExecutablePath(object obj)
        {
            using (var openFileDialog = new OpenFileDialog {DefaultExt = "exe"})
            {
                // The dialog starts at the current executable only when that file exists;
                // otherwise it opens at its own default location.
                if (File.Exists(ExecutablePath))
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(ExecutablePath);
                    openFileDialog.FileName = Path.GetFileName(ExecutablePath);
                }

                var result = openFileDialog.ShowDialog();
                // Any other result, such as a cancelled dialog, leaves ExecutablePath unchanged.
                if (result == DialogResult.OK)
                {
                    ExecutablePath = openFileDialog.FileName;
                }
            }
        }

        private void SelectProfilesPath(object obj)
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                // An existing folder is preselected; a path that does not exist is ignored.
                if (Directory.Exists(ProfilesPath))
                {
                    folderBrowserDialog.SelectedPath = ProfilesPath;
                }

                var result = folderBrowserDialog.ShowDialog();
                // ProfilesPath changes only when the user confirms with OK.
                if (result == DialogResult.OK)
                {
                    ProfilesPath = folderBrowserDialog.SelectedPath;
                }
            }
        }

        private async Task SelectWindow()
        {
            // The helper's result is assigned as returned.
            ExecutablePath = await FindProcessHelper.GetNextForegroundWindowProcessPathAsync(Log, 15000);
            // Brings the main window back to the front, since the user switched to another window
            // to pick it.
            System.Windows.Application.Current.MainWindow.Activate();
        }
    }
}
