/*
 * Writes tab-separated lines to AssistorLite.log in a MELVOLIN folder under application data.
 * Initialize must run before Append because it opens the StreamWriter, and the writer stays open
 * until Dispose. AutoFlush puts each line on disk as it is written, so entries survive a crash.
 */
using System;
using System.IO;
using MELVOLIN.Assistor.Lite.Engine;
using MELVOLIN.Common.Framework;
using MELVOLIN.Common.Framework.Service;

namespace MELVOLIN.Assistor.Lite.Core.Contexts
{
    /// <summary>
    /// Appends one line per entry to the log file in the user's application-data folder.
    /// </summary>
    public class LogContext : IContext, IInitializer, IDisposable
    {
        private static string LogFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MELVOLIN", "AssistorLite.log"); }
        }

        private StreamWriter _writer;

        public event EventHandler Loaded;

        public IContextManager Owner { get; private set; }

        public void Initialize(IContextManager contextManager)
        {
            Owner = contextManager;
            // CreateDirectory does nothing when the folder exists, and on a first run it stops the
            // StreamWriter constructor from failing on a missing folder.
            Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
            // The true argument appends, so earlier runs' lines are kept.
            _writer = new StreamWriter(LogFile, true) { AutoFlush = true };
        }

        public void Append(LogType type, LogSubType subType, AssistorLogType assistorType, string value, string message)
        {
            // Fields are the local time, then type, subType, assistorType, value and message,
            // tab-separated. Enums print as their names, for example Info then ToolChanged.
            _writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\t{3}\t{4}\t{5}", DateTime.Now, type, subType, assistorType, value, message);
        }

        public void Dispose()
        {
            _writer.Dispose();
        }
    }
}
