using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Backup;
using TorroVia.Gecko.Models.Settings;
using AlbeLix.Helpers;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Backup
{
    /// <summary>
    /// Backs up extension files and folders plus the extension UUID and storage migration prefs
    /// taken from the preference file.
    /// </summary>
    public class GeckoExtensionBackupStrategy : FileAndFolderBackupStrategyBase
    {
        #region Properties

        private readonly String _preferenceFileName;

        #endregion

        #region Fields

        /// <summary>
        /// Pref name prefixes; matching is by prefix, so longer names that start the same are
        /// included.
        /// </summary>
        private static readonly String _uuids_User_pref = "extensions.webextensions.uuids";
        private static readonly String _extensionStorageIDB_User_pref = "extensions.webextensions.ExtensionStorageIDB.migrated";

        private static readonly String[] _files = {
            "extension-settings.json",
            "extensions.json",
            "extension-preferences.json",
            "addonStartup.json.lz4"
        };

        private static readonly String[] _dirs = {"extensions"};
        #endregion

        public GeckoExtensionBackupStrategy( ICytaLin log, String preferenceFileName ) : base( BackupDataType.Extension, _files, _dirs, log ) {
            _preferenceFileName = preferenceFileName;
        }

        /// <summary>
        /// Adds one setting-type entry holding the matched user_pref lines serialized as a JSON
        /// list of strings.
        /// </summary>
        public override List<BackupData> GetBackupData( IProfile profile ) {
            var result = base.GetBackupData( profile );

            var settingFile = new GeckoSettingFile( Path.Combine( profile.FullPath, _preferenceFileName ), _log );

            var uuidsSettings = settingFile.GetGeckoSettingStringsByPattern( _uuids_User_pref );
            uuidsSettings.AddRange( settingFile.GetGeckoSettingStringsByPattern( _extensionStorageIDB_User_pref ) );

            result.Add( BackupDataFactory.CreateFromSetting( _backupDataType,
                                                             profile.Name,
                                                             Encoding.UTF8.GetBytes( SerializationHelper.JsonSerializeToString( uuidsSettings ) ),
                                                             _preferenceFileName ) );

            return result;
        }

        /// <summary>
        /// Setting entries replace the current matching prefs with the saved lines; file and folder
        /// entries go to the base restore.
        /// </summary>
        public override RestoreResult RestoreFromBackup( BackupData backupData, IProfile profile, BrowserType browserType ) {
            if ( backupData.BackupLocationType == BackupLocationType.Setting ) {
                var uuids = SerializationHelper.JsonDeserializeFromString<List<String>>( Encoding.UTF8.GetString( backupData.Content ) );

                var settingFile = new GeckoSettingFile( Path.Combine( profile.FullPath, _preferenceFileName ), _log );

                // Old lines are removed first so restored entries do not sit beside stale ones
                // with the same name.
                var backupIsSuccessful = settingFile.DeleteSettingsStringByPattern( _uuids_User_pref );
                backupIsSuccessful = backupIsSuccessful && settingFile.DeleteSettingsStringByPattern( _extensionStorageIDB_User_pref );

                if ( backupIsSuccessful && settingFile.InsertSettingsString( uuids ) )
                    return RestoreResult.Success;
                else
                    return RestoreResult.SaveSettingFailed;
            }
            else
                return base.RestoreFromBackup( backupData, profile, browserType );
        }
    }
}
