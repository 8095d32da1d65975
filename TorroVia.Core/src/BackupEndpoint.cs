using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using AbLog.Commons.Interfaces;
using AlbeLix.Helpers;
using TorroVia.Core.Models.Backup;

namespace TorroVia.Core.Endpoint
{
    /// <summary>
    /// The folder that holds the backups. Each backup is a zip file with its meta data readable
    /// (meta.json) and its data, encrypted when it has a password (data).
    /// </summary>
    public class BackupEndpoint
    {
        private const string _metaDataEntry = "meta.json";
        private const string _dataEntry = "data";
        private const string _filePattern = "Backup_*.zip";

        private readonly IAbLog _log;

        public string BackupPath { get; }

        public delegate BackupEndpoint Factory(string backupPath);

        /// <summary>
        /// Creates the folder when it is missing; throws DirectoryNotFoundException when there is
        /// none and none can be made, so the caller can fall back to another folder.
        /// </summary>
        public BackupEndpoint(IAbLog log, string backupPath)
        {
            if (string.IsNullOrWhiteSpace(backupPath))
            {
                throw new DirectoryNotFoundException("No backup folder given");
            }

            _log = log;
            BackupPath = backupPath;
            Directory.CreateDirectory(backupPath);
        }

        public void Write(BackupMetaData metaData, byte[] data)
        {
            var path = Path.Combine(BackupPath, $"Backup_{metaData.TimeStamp:yyyyMMdd_HHmmss_fff}.zip");
            using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                WriteEntry(archive, _metaDataEntry, Encoding.UTF8.GetBytes(SerializationHelper.JsonSerializeToString(metaData)));
                WriteEntry(archive, _dataEntry, data);
            }

            metaData.FilePath = path;
        }

        /// <summary>
        /// The meta data of every readable backup in the folder.
        /// </summary>
        public List<BackupMetaData> ReadMetaData()
        {
            var result = new List<BackupMetaData>();
            foreach (var path in Directory.GetFiles(BackupPath, _filePattern))
            {
                try
                {
                    var metaData = SerializationHelper.JsonDeserializeFromString<BackupMetaData>(Encoding.UTF8.GetString(ReadEntry(path, _metaDataEntry)));
                    metaData.FilePath = path;
                    result.Add(metaData);
                }
                catch (Exception e)
                {
                    _log?.Error($"Could not read backup {path}", e);
                }
            }

            return result;
        }

        public byte[] ReadData(BackupMetaData metaData) => ReadEntry(metaData.FilePath, _dataEntry);

        public bool Delete(BackupMetaData metaData)
        {
            try
            {
                File.Delete(metaData.FilePath);
                return true;
            }
            catch (Exception e)
            {
                _log?.Error($"Could not delete backup {metaData.FilePath}", e);
                return false;
            }
        }

        private static void WriteEntry(ZipArchive archive, string name, byte[] content)
        {
            using var stream = archive.CreateEntry(name, CompressionLevel.Optimal).Open();
            stream.Write(content, 0, content.Length);
        }

        private static byte[] ReadEntry(string path, string name)
        {
            using var archive = ZipFile.OpenRead(path);
            using var stream = archive.GetEntry(name).Open();
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }
}
