// Stand-in for the author's WUtilitiesV01 utility library, which no registry serves: only the
// logging members that the capture-card program calls. Each line carries its time and level and
// goes to every logger added: the console and a log file in the program's folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace WUtilitiesV01.WLogs
{
    public class WLog
    {
        public static readonly WLog Instance = new WLog();

        private readonly List<TextWriter> _writers = new List<TextWriter>();

        public void AddConsoleLogger()
        {
            lock (_writers)
                _writers.Add(Console.Out);
        }

        /// <summary>
        /// Adds a logger that appends to the program's log file; lines reach the disk on Flush.
        /// </summary>
        public FileLogger AddFileLogger()
        {
            var logger = new FileLogger(Path.Combine(AppContext.BaseDirectory, "log", DateTime.Now.ToString("yyyyMMdd") + ".log"));
            lock (_writers)
                _writers.Add(logger.Writer);
            return logger;
        }

        public void Info(string message) => Write("INFO", message);

        public void Error(string message) => Write("ERROR", message);

        public void Error(Exception ex, string message) => Write("ERROR", message + ": " + ex);

        /// <summary>
        /// A debug line, kept while the code it traces is being checked.
        /// </summary>
        public void LogDelLater(string message) => Write("DEBUG", message);

        public void LogEmptyLine(int count)
        {
            for (int i = 0; i < count; i++)
                WriteLine("");
        }

        public void Flush()
        {
            lock (_writers)
                foreach (var writer in _writers)
                    writer.Flush();
        }

        private void Write(string level, string message)
        {
            WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}");
        }

        private void WriteLine(string line)
        {
            lock (_writers)
                foreach (var writer in _writers)
                    writer.WriteLine(line);
        }
    }

    public class FileLogger
    {
        internal readonly StreamWriter Writer;

        internal FileLogger(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Writer = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
        }

        public void Flush()
        {
            lock (Writer)
                Writer.Flush();
        }
    }
}
