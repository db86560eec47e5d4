/*
 * Opens the file, appends and closes it again for every message, so each line is on disk once the
 * call returns. The lock stops concurrent callers of the same instance from interleaving their
 * lines.
 */
using System;
using System.IO;

namespace SwissArmyKnife.Log
{
    /// <summary>
    /// Appends one timestamped line for each message to a log file.
    /// </summary>
    public sealed class FileLog : ILog
    {
        private readonly string _path;
        private readonly object _lock = new object();

        public FileLog(string path)
        {
            _path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public void I(string message) => Append("I", message);

        public void W(string message) => Append("W", message);

        private void Append(string level, string message)
        {
            lock (_lock)
            {
                File.AppendAllText(_path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}{Environment.NewLine}");
            }
        }
    }
}
