using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Models;

namespace TorroVia.Core.Helpers
{
    public static class FileHelper
    {
        /// <summary>
        /// Reads a text file that the browser may hold open; a missing or unreadable file gives
        /// empty content that is not loaded.
        /// </summary>
        public static FileContent LoadFileContent(string path, ICytaLin log)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return new FileContent(string.Empty, false);
                }

                using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
                using var reader = new StreamReader(stream);
                return new FileContent(reader.ReadToEnd(), true);
            }
            catch (Exception e)
            {
                log?.Error($"Could not read {path}", e);
                return new FileContent(string.Empty, false);
            }
        }

        /// <summary>
        /// The files below basePath that match the names; a name may hold wildcards in its last
        /// part and a sub folder before it, e.g. "*.log" or "Sessions\Session_*".
        /// </summary>
        public static IEnumerable<string> GetMatchingFiles(string basePath, IEnumerable<string> names)
        {
            return names.SelectMany(name =>
            {
                var relative = name.Replace('\\', Path.DirectorySeparatorChar);
                var folder = Path.Combine(basePath, Path.GetDirectoryName(relative) ?? string.Empty);
                return Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(relative)) : new string[0];
            }).Distinct().ToList();
        }

        /// <summary>
        /// Reads the bytes of a file that the browser may hold open.
        /// </summary>
        public static byte[] ReadAllBytesShared(string path)
        {
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }
}
