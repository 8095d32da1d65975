/*
 * Exposes the application's settings to a settings view, reading and writing a shared AppSettings
 * object through its properties and changing it through toggle commands. Each setter writes to
 * AppSettings and raises PropertyChanged, but only the backup path setter also calls Save. Changes
 * made elsewhere reach the view when an UpdateAppSettingsEvent naming a property arrives on the
 * message hub, which raises PropertyChanged again so bindings reread AppSettings. The autostart
 * toggle changes the system entry first and flips the stored flag only if that succeeds. Changing
 * the backup folder saves the path and publishes the new path on the hub.
 */
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Interfaces;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Commons.Services;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using Easy.MessageHub;
using DialogResult = System.Windows.Forms.DialogResult;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace AntiBrowserSpy.ViewModel.ViewModels;

public sealed class ApplicationSettingsViewModel : AntiBrowserSpyBaseViewModel
{
    private readonly AppSettings _appSettings;
    private readonly IAppPathProvider _appPathProvider;
    private readonly IAutostartHelper _autostartHelper;
    private readonly MessageDialogService _messageDialogService;

    /// <summary>
    /// Set once at construction from the app variant's capabilities, and nothing raises a change
    /// for it later.
    /// </summary>
    public bool IsBackupSettingsVisible { get; }

    public bool AutoStartEnabled
    {
        get => _appSettings.AutoStartEnabled;
        set
        {
            _appSettings.AutoStartEnabled = value;
            InvokePropertyChanged(nameof(AutoStartEnabled));
        }
    }

    public bool ShowStartNotification
    {
        get => _appSettings.ShowStartNotification;
        set
        {
            _appSettings.ShowStartNotification = value;
            InvokePropertyChanged(nameof(ShowStartNotification));
        }
    }

    public bool ShowCloseToTrayNotification
    {
        get => _appSettings.ShowCloseToTrayNotification;
        set
        {
            _appSettings.ShowCloseToTrayNotification = value;
            InvokePropertyChanged(nameof(ShowCloseToTrayNotification));
        }
    }

    public string BackupPath
    {
        get => _appSettings.BackupPath;
        set
        {
            _appSettings.BackupPath = value;
            // Unlike the other setters, this one saves the settings at once, while the others only
            // change AppSettings in memory.
            _appSettings.Save();
            InvokePropertyChanged(nameof(BackupPath));
        }
    }

    public bool HidePreferenceSynchronisationWarning
    {
        get => _appSettings.HidePreferenceSyncronisationWarning;
        set
        {
            _appSettings.HidePreferenceSyncronisationWarning = value;
            InvokePropertyChanged(nameof(HidePreferenceSynchronisationWarning));
        }
    }

    public ICommand ChangeBackupPathCommand { get; }
    public ICommand OpenBackupPathCommand { get; }
    public ICommand StartAssistantCommand { get; }
    public ICommand ToggleAutostartCommand { get; }
    public ICommand ToggleCloseToTrayNotificationCommand { get; }
    public ICommand TogglePreferenceSynchronisationWarningCommand { get; }
    public ICommand ToggleStartNotificationCommand { get; }

    public ApplicationSettingsViewModel(
        IAbLog log,
        IMessageHub messageHub,
        IAppVariantInfoProvider appVariantInfoProvider,
        AppSettings appSettings,
        IAppPathProvider appPathProvider,
        IAutostartHelper autostartHelper,
        MessageDialogService messageDialogService) : base(log, messageHub)
    {
        IsBackupSettingsVisible = appVariantInfoProvider.Capabilities.CanUseBackup;

        _appSettings = appSettings;
        _appPathProvider = appPathProvider;
        _autostartHelper = autostartHelper;
        _messageDialogService = messageDialogService;

        // Any publisher can refresh a binding here by sending the name of the property.
        MessageHub.Subscribe<UpdateAppSettingsEvent>(OnUpdateAppSettings);

        ChangeBackupPathCommand = new RelayCommand(ChangeBackupPath);
        OpenBackupPathCommand = new RelayCommand(OpenBackupPath, CanOpenBackupPath);
        StartAssistantCommand = new RelayCommand(async _ => await StartAssistant());
        ToggleAutostartCommand = new RelayCommand(ToggleAutostart);
        ToggleCloseToTrayNotificationCommand = new RelayCommand(ToggleCloseToTrayNotification);
        TogglePreferenceSynchronisationWarningCommand = new RelayCommand(TogglePreferenceSynchronisationWarning);
        ToggleStartNotificationCommand = new RelayCommand(ToggleStartNotification);
    }

    private void OnUpdateAppSettings(UpdateAppSettingsEvent message)
    {
        // A blank name is ignored, and any other name is raised as it is, so it only refreshes a
        // binding when it matches a property of this class, such as nameof(BackupPath).
        if (!string.IsNullOrWhiteSpace(message.SettingName))
        {
            InvokePropertyChanged(message.SettingName);
        }
    }

    /// <summary>
    /// The current AutoStartEnabled value picks the operation: true deletes the entry, and false
    /// creates one.
    /// </summary>
    private void ToggleAutostart(object? obj)
    {
        string nordaZaExePath = _appPathProvider.GetNordaZaPath(true);
        bool entryModified;

        if (AutoStartEnabled)
        {
            entryModified = _autostartHelper.DeleteAutostartEntry("AntiBrowserSpy", nordaZaExePath);
        }
        else
        {
            // Add command line args for starting minimized. Unfortunately it's not possible in Windows to start minimized to tray. See also: https://stackoverflow.com/questions/19841686/how-to-make-wpf-app-start-minimized-to-tray
            entryModified = _autostartHelper.CreateAutostartEntry("AntiBrowserSpy", nordaZaExePath, "-minimized");
        }

        // The stored flag flips only when the helper reports that the entry was modified, so a
        // failed create or delete leaves the setting, and a bound toggle, in the old state.
        if (entryModified)
        {
            // Going through the property also raises PropertyChanged, so the view updates.
            AutoStartEnabled = !AutoStartEnabled;
        }
    }

    private void ToggleCloseToTrayNotification(object? obj)
    {
        ShowCloseToTrayNotification = !ShowCloseToTrayNotification;
    }

    private void ToggleStartNotification(object? obj)
    {
        ShowStartNotification = !ShowStartNotification;
    }

    private void ChangeBackupPath(object? obj)
    {
        using var dialog = new FolderBrowserDialog();

        // Preselect the current folder only if it still exists; otherwise the dialog opens at its
        // default location.
        if (Directory.Exists(BackupPath))
        {
            dialog.SelectedPath = BackupPath;
        }

        if (dialog.ShowDialog() == DialogResult.OK)
        {
            // Assigning BackupPath saves the settings, and the event then carries the path just
            // saved.
            BackupPath = dialog.SelectedPath;
            MessageHub.PublishOnUIThread(new ResetBackupPathEvent(BackupPath));
        }
    }

    /// <summary>
    /// Enables the open command only while the folder exists.
    /// </summary>
    private bool CanOpenBackupPath(object? obj)
    {
        return Directory.Exists(BackupPath);
    }

    private void OpenBackupPath(object? obj)
    {
        // UseShellExecute lets the Windows shell open the folder path in Explorer, whereas a
        // direct process start would treat the path as an executable.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(BackupPath) { UseShellExecute = true });
    }

    private async Task StartAssistant()
    {
        await _messageDialogService.ShowAssistantMessage();
    }

    private void TogglePreferenceSynchronisationWarning(object? obj)
    {
        HidePreferenceSynchronisationWarning = !HidePreferenceSynchronisationWarning;
    }
}
