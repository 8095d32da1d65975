/*
 * Keeps one value of type T as JSON in a file inside a given folder. The constructor fixes the
 * file path once, and Read and Write both use it. Neither method throws: each catches any
 * exception, logs it, and reports failure through a new T or a false result.
 */
using System;
using System.IO;
using AlbeLix.Helpers;
using AbLog.Commons.Interfaces;

namespace TorroVia.Core.Endpoint
{
    /// <summary>
    /// Data storage class for TorroVia for a serialisable type T with empty constructor.
    /// </summary>
    /// <typeparam name="T">A serialisable type T with empty constructor.</typeparam>
    public class StorageEndpoint<T> where T : new()
    {
        private readonly IAbLog _log;
        private readonly string _sourceFolder;
        private readonly string _storageFullFilePath;

        /// <summary>
        /// Resolved by the container, which supplies the log and the program's data folder.
        /// </summary>
        public delegate StorageEndpoint<T> Factory(string fileName);

        /// <summary>
        /// Only the folder is checked here. The log may be null, since every call on it is
        /// null-conditional.
        /// </summary>
        public StorageEndpoint(IAbLog log, string sourceFolder, string fileName)
        {
            if(string.IsNullOrEmpty(sourceFolder)) throw new ArgumentException("Source folder must not be empty", nameof(sourceFolder));
            
            _log = log;
            _sourceFolder = sourceFolder;
            _storageFullFilePath = Path.Combine(_sourceFolder, fileName);
        }

        public T Read()
        {
            try
            {
                // A missing file is not an error: the caller gets a new T, for example on first
                // use before any Write.
                if(!File.Exists(_storageFullFilePath)) return new T();
                Directory.CreateDirectory(_sourceFolder);
                T result = SerializationHelper.JsonDeserializeFromFile<T>(_storageFullFilePath);
                // A file that deserialises to null is replaced by a new T rather than passed on.
                return result != null ? result : new T();
            }
            catch (Exception e)
            {
                _log?.Error("Error reading storage", e);
                return new T();
            }
        }

        public bool Write(T data)
        {
            try
            {
                // Null is rejected before the disk is touched, so an existing file keeps its
                // contents.
                if(data == null)
                {
                    _log?.Error("Data must not be null");
                    return false;
                }
                // Creates the folder if it is absent, so that a first Write into a new folder can
                // succeed.
                Directory.CreateDirectory(_sourceFolder);
                SerializationHelper.JsonSerializeToFile(data, _storageFullFilePath);
                return true;
            }
            catch (Exception e)
            {
                _log?.Error("Error writing storage", e);
                return false;
            }
        }
    }
}
