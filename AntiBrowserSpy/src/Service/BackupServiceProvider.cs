/*
 * Lazily builds one shared backup service and lets the event aggregator retarget it.
 * GetBackupService creates the endpoint from the saved backup path on first use and caches the
 * resulting service. Handle swaps in a new endpoint when a reset-path event names an existing
 * folder. The constructor subscribes to the aggregator and Dispose unsubscribes, so events keep
 * arriving until the provider is disposed.
 */
using TorroVia.Core.Service;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Model.Events;
using Caliburn.Micro;
using System;
using System.IO;
using TorroVia.Core.Endpoint;
using AlbeLix.Helper;
using AbDefault;

namespace AntiBrowserSpy.Service
{
    public class BackupServiceProvider : IHandle<ResetBackupPathEvent>, IDisposable
    {
        private readonly IAbLog _log;
        private readonly IEventAggregator _eventAggregator;
        private BackupService _backupService;

        public BackupServiceProvider(IAbLog log, IEventAggregator eventAggregator)
        {
            this._log = log;
            this._eventAggregator = eventAggregator;
            this._eventAggregator.Subscribe(this);
        }

        public void Dispose()
        {
            this._eventAggregator.Unsubscribe(this);
        }

        public BackupService GetBackupService()
        {
            if (this._backupService == null)
            {
                BackupEndpoint backupEndpoint;
                try
                {
                    backupEndpoint = new BackupEndpoint(this._log, App.Settings.BackupPath);
                }
                catch (DirectoryNotFoundException e)
                {
                    // If the saved folder does not exist, the setting is rewritten to a Backups
                    // folder under local app data and saved before a second attempt. A failure on
                    // that second attempt is not caught and reaches the caller.
                    this._log?.Error("Error while creating BackupEndpoint. Trying with default storage path", e);

                    App.Settings.BackupPath = Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(AbstractApplication.AppInformation), "Backups");
                    App.Settings.Save();

                    backupEndpoint = new BackupEndpoint(this._log, App.Settings.BackupPath);
                }

                this._backupService = new BackupService(backupEndpoint, 5, this._log);
            }
            return this._backupService;
        }

        public void Handle(ResetBackupPathEvent message)
        {
            // The conditions run left to right. ChangeBackupEndpoint is called only for a
            // non-blank, existing folder, and the view refresh is published only when that call
            // returns true. GetBackupService here also creates the service if none exists yet.
            if (!string.IsNullOrWhiteSpace(message.BackupPath) && 
                Directory.Exists(message.BackupPath) &&
                this.GetBackupService().ChangeBackupEndpoint(new BackupEndpoint(this._log, message.BackupPath)))
            {
                this._eventAggregator.PublishOnUIThread(new RefreshBackupViewEvent());
            }
        }
    }
}
