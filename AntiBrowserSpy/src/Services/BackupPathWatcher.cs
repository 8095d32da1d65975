/*
 * Listens on the message hub for ResetBackupPathEvent. When the event names an existing directory,
 * it builds an endpoint for that path through the injected factory and hands it to the backup
 * service. The subscription taken in the constructor lasts until Dispose removes it.
 */
using System.IO;

namespace AntiBrowserSpy.Services;

public sealed class BackupPathWatcher : IDisposable
{
    #region Private Variables
    private readonly IMessageHub _messageHub;
    private readonly BackupService _backupService;
    private readonly BackupEndpoint.Factory _createBackupEndpoint;

    private readonly Guid _resetBackupPathSubscription;
    #endregion

    #region Constructor

    public BackupPathWatcher(IMessageHub messageHub, BackupService backupService, BackupEndpoint.Factory backupEndpointFactory)
    {
        _messageHub = messageHub;
        _backupService = backupService;
        _createBackupEndpoint = backupEndpointFactory;

        _resetBackupPathSubscription = _messageHub.Subscribe<ResetBackupPathEvent>(OnResetBackupPath);
    }
    #endregion

    #region Interface Members
    public void Dispose()
    {
        _messageHub.Unsubscribe(_resetBackupPathSubscription);
    }
    #endregion

    #region Private Methods

    private void OnResetBackupPath(ResetBackupPathEvent message)
    {
        // A null, blank or nonexistent path is dropped without building an endpoint or publishing
        // anything.
        if (string.IsNullOrWhiteSpace(message.BackupPath) || !Directory.Exists(message.BackupPath))
        {
            return;
        }

        // The refresh is published on the UI thread only when ChangeBackupEndpoint returns true.
        if (_backupService.ChangeBackupEndpoint(_createBackupEndpoint(message.BackupPath)))
        {
            _messageHub.PublishOnUIThread(new RefreshBackupViewEvent());
        }
    }
    #endregion
}
