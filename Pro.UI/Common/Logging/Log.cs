/*
 * Writes log lines with a time and level to the debug output, and also appends them to a file once
 * SetOutputFile has run. One lock guards the writer, so opening, closing and writing from several
 * threads never overlap.
 */
using System;
using System.IO;

namespace Pro.Common.Logging
{
    /// <summary>
    /// The program's log: each line goes to the log file set by <see cref="SetOutputFile"/>, if any, and to the debug output.
    /// </summary>
    public static class Log
    {
        private static readonly object Sync = new object();
        private static StreamWriter _writer;

        public static void SetOutputFile(string path)
        {
            lock (Sync)
            {
                // Closes the previous file first, so switching files leaves no writer open.
                _writer?.Dispose();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // AutoFlush sends each line to the file at once instead of holding it in a buffer.
                _writer = new StreamWriter(path, append: true) { AutoFlush = true };
            }
        }

        public static void Info(string format, params object[] args) => Write("INFO", format, args);

        public static void Warning(string format, params object[] args) => Write("WARN", format, args);

        public static void Error(string format, params object[] args) => Write("ERROR", format, args);

        /// <summary>
        /// The exception goes in as an argument, so braces in its text are not read as format
        /// items.
        /// </summary>
        public static void Error(Exception exception) => Write("ERROR", "{0}", new object[] { exception });

        public static void ShutdownOutputs()
        {
            lock (Sync)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }

        private static void Write(string level, string format, object[] args)
        {
            // Without args the format is used as it stands, so braces in a plain message never
            // reach string.Format.
            var message = args == null || args.Length == 0 ? format : string.Format(format, args);
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}";
            System.Diagnostics.Debug.WriteLine(line);
            lock (Sync)
            {
                // After ShutdownOutputs the writer is null, and lines go only to the debug output.
                _writer?.WriteLine(line);
            }
        }
    }
}
