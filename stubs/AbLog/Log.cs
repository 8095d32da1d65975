// Stand-in for the maker's AbLog library (not served by any registry): the application logger, which
// appends one line per entry to the log file the program names.
using System;
using System.IO;
using System.Reflection;
using AbLog.Commons.Enumerations;
using AbLog.Commons.Interfaces;
using AbLog.Models;
using AlbeLix.Models;

namespace AbLog
{
    public class Log : IAbLog
    {
        private readonly object _writeLock = new object();
        private readonly AbLogLevel _level;
        private readonly string _path;
        private readonly long _maxBytes;

        /// <summary>
        /// Size is the largest the file may grow, in megabytes; a larger file is moved aside to
        /// "&lt;path&gt;.old" (replacing the previous one) and a new file begun.
        /// </summary>
        public Log(AppInformation appInformation, string version, AbLogLevel level, string path, int size = 10)
        {
            _level = level;
            _path = path;
            _maxBytes = size * 1024L * 1024L;
            Info($"{appInformation?.AppName} {version} started, log level {level.ToString().ToUpperInvariant()}.");
        }

        public void Debug(string message, Exception exception = null) => Write(AbLogLevel.DEBUG, message, exception);

        public void Info(string message, Exception exception = null) => Write(AbLogLevel.INFO, message, exception);

        public void Warn(string message, Exception exception = null) => Write(AbLogLevel.WARN, message, exception);

        public void Error(string message, Exception exception = null) => Write(AbLogLevel.ERROR, message, exception);

        private void Write(AbLogLevel level, string message, Exception exception)
        {
            if (level < _level) return;

            var line = new LogEntry(DateTime.Now, level, message, exception).ToString();
            lock (_writeLock)
            {
                try
                {
                    var file = new FileInfo(_path);
                    if (file.Exists && file.Length > _maxBytes)
                    {
                        File.Move(_path, _path + ".old", true);
                    }

                    File.AppendAllText(_path, line + Environment.NewLine);
                }
                catch (IOException)
                {
                    // A log line that cannot be written is dropped; logging never stops the program.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }

    /// <summary>
    /// Information about the running program that its log records.
    /// </summary>
    public static class AbCoreInfo
    {
        /// <summary>
        /// The version of the program's executable, e.g. "10.1.0".
        /// </summary>
        public static string VersionFormatted => (Assembly.GetEntryAssembly() ?? typeof(AbCoreInfo).Assembly).GetName().Version?.ToString(3);
    }
}

namespace AbLog.Models
{
    /// <summary>
    /// One line of the log file.
    /// </summary>
    public sealed class LogEntry
    {
        public LogEntry(DateTime time, AbLogLevel level, string message, Exception exception)
        {
            Time = time;
            Level = level;
            Message = message;
            Exception = exception;
        }

        public DateTime Time { get; }
        public AbLogLevel Level { get; }
        public string Message { get; }
        public Exception Exception { get; }

        public override string ToString() =>
            $"{Time:yyyy-MM-dd HH:mm:ss.fff} [{Level.ToString().ToUpperInvariant()}] {Message}{(Exception == null ? string.Empty : Environment.NewLine + Exception)}";
    }
}

namespace AbLog.Commons.Enumerations
{
    /// <summary>
    /// The lowest level written; both spellings of a level are the same value.
    /// </summary>
    public enum AbLogLevel
    {
        Trace,
        DEBUG,
        INFO,
        WARN,
        ERROR,
        Info = INFO
    }
}
