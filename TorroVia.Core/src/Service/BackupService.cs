using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AbLog.Commons.Interfaces;
using AlbeLix.Helpers;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Backup;

namespace TorroVia.Core.Service
{
    /// <summary>
    /// Backs up the data of every profile of the given browsers through their backup strategies,
    /// and restores it into the profiles of the same name. A backup with a password is encrypted
    /// (AES-GCM, key from the password by PBKDF2), so a wrong password is refused. Of the automatic
    /// backups only the newest maxAutomaticBackups are kept.
    /// </summary>
    public class BackupService
    {
        private const int _saltSize = 16;
        private const int _nonceSize = 12;
        private const int _tagSize = 16;
        private const int _iterations = 100000;

        private readonly int _maxAutomaticBackups;
        private readonly IAbLog _log;
        private BackupEndpoint _backupEndpoint;

        public BackupService(BackupEndpoint backupEndpoint, int maxAutomaticBackups, IAbLog log)
        {
            _backupEndpoint = backupEndpoint;
            _maxAutomaticBackups = maxAutomaticBackups;
            _log = log;
        }

        public bool CreateBackup(List<IBrowser> browsers, string password, bool isAutomatic)
        {
            try
            {
                var metaData = new BackupMetaData { TimeStamp = DateTime.Now, HasPassword = !string.IsNullOrEmpty(password), IsAutomatic = isAutomatic };
                var content = new Dictionary<BrowserType, List<BackupData>>();
                foreach (var browser in browsers)
                {
                    var data = browser.GetProfiles()
                        .SelectMany(profile => (browser.GetBackupStrategies() ?? new List<IBackupStrategy>()).SelectMany(strategy => strategy.GetBackupData(profile)))
                        .ToList();
                    content[browser.BrowserType] = data;
                    metaData.BrowserVersions[browser.BrowserType] = browser.GetVersion() ?? string.Empty;
                    metaData.BackupDataTypes[browser.BrowserType] = data.Select(d => d.BackupDataType).Distinct().ToList();
                }

                var bytes = Encoding.UTF8.GetBytes(SerializationHelper.JsonSerializeToString(content));
                _backupEndpoint.Write(metaData, metaData.HasPassword ? Encrypt(bytes, password) : bytes);
                _log?.Info($"Backup of {string.Join(", ", content.Keys)} created");

                if (isAutomatic)
                {
                    foreach (var old in GetBackups().Where(b => b.IsAutomatic).Skip(_maxAutomaticBackups))
                    {
                        _backupEndpoint.Delete(old);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                _log?.Error("Could not create backup", e);
                return false;
            }
        }

        /// <summary>
        /// The backups, newest first.
        /// </summary>
        public List<BackupMetaData> GetBackups() => _backupEndpoint.ReadMetaData().OrderByDescending(b => b.TimeStamp).ToList();

        public bool DeleteBackup(BackupMetaData backupMetaData) => _backupEndpoint.Delete(backupMetaData);

        public bool ChangeBackupEndpoint(BackupEndpoint backupEndpoint)
        {
            if (backupEndpoint == null)
            {
                return false;
            }

            _backupEndpoint = backupEndpoint;
            return true;
        }

        /// <summary>
        /// Restores the requested kinds of data; the result is Success when every piece was
        /// written, else the failure of the last one that was not.
        /// </summary>
        public RestoreResult RestoreBackup(BackupMetaData backupMetaData, List<RestoreDataRequest> restoreDataRequests, string password)
        {
            Dictionary<BrowserType, List<BackupData>> content;
            try
            {
                var bytes = _backupEndpoint.ReadData(backupMetaData);
                if (backupMetaData.HasPassword)
                {
                    bytes = Decrypt(bytes, password ?? string.Empty);
                }

                content = SerializationHelper.JsonDeserializeFromString<Dictionary<BrowserType, List<BackupData>>>(Encoding.UTF8.GetString(bytes));
            }
            catch (CryptographicException)
            {
                _log?.Warn("Backup password is wrong");
                return RestoreResult.PasswordFailure;
            }
            catch (Exception e)
            {
                _log?.Error("Could not read backup", e);
                return RestoreResult.NotSet;
            }

            var result = RestoreResult.Success;
            foreach (var request in restoreDataRequests)
            {
                var browserType = request.Browser.BrowserType;
                if (!content.TryGetValue(browserType, out var backupData))
                {
                    continue;
                }

                var profiles = request.Browser.GetProfiles().ToList();
                var strategies = request.Browser.GetBackupStrategies() ?? new List<IBackupStrategy>();
                foreach (var data in backupData.Where(d => request.BackupDataTypes.Contains(d.BackupDataType)))
                {
                    var profile = profiles.FirstOrDefault(p => p.Name == data.ProfileName);
                    var strategy = strategies.FirstOrDefault(s => s.BackupDataType == data.BackupDataType);
                    if (profile == null || strategy == null)
                    {
                        _log?.Warn($"No profile {data.ProfileName} or no {data.BackupDataType} backup of {browserType} to restore into");
                        continue;
                    }

                    var restored = strategy.RestoreFromBackup(data, profile, browserType);
                    if (restored != RestoreResult.Success)
                    {
                        result = restored;
                    }
                }
            }

            return result;
        }

        private static byte[] Encrypt(byte[] data, string password)
        {
            var salt = RandomNumberGenerator.GetBytes(_saltSize);
            var nonce = RandomNumberGenerator.GetBytes(_nonceSize);
            var result = new byte[_saltSize + _nonceSize + _tagSize + data.Length];
            using (var aes = new AesGcm(DeriveKey(password, salt), _tagSize))
            {
                aes.Encrypt(nonce, data, result.AsSpan(_saltSize + _nonceSize + _tagSize), result.AsSpan(_saltSize + _nonceSize, _tagSize));
            }

            salt.CopyTo(result, 0);
            nonce.CopyTo(result, _saltSize);
            return result;
        }

        /// <summary>
        /// Throws a CryptographicException when the password is wrong.
        /// </summary>
        private static byte[] Decrypt(byte[] data, string password)
        {
            var header = _saltSize + _nonceSize + _tagSize;
            var result = new byte[data.Length - header];
            using var aes = new AesGcm(DeriveKey(password, data.AsSpan(0, _saltSize).ToArray()), _tagSize);
            aes.Decrypt(data.AsSpan(_saltSize, _nonceSize), data.AsSpan(header), data.AsSpan(_saltSize + _nonceSize, _tagSize), result);
            return result;
        }

        private static byte[] DeriveKey(string password, byte[] salt) => Rfc2898DeriveBytes.Pbkdf2(password, salt, _iterations, HashAlgorithmName.SHA256, 32);
    }
}
