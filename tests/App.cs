using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using MELVOLIN.Assistor.Lite.Mac;
using MonoMac.Foundation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELVOLIN.Tests
{
    /// <summary>
    /// Runs the program as its start command does, with the event source reading the commands
    /// given, and reads what it leaves: its output, the Photoshop document, the log and the settings.
    /// </summary>
    public static class App
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        public static string Document;
        // Where LogContext writes the log.
        static readonly string LogFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MELVOLIN", "AssistorLite.log");

        static App()
        {
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs/photoshop") + ":" + Environment.GetEnvironmentVariable("PATH"));
            // No update service here: a closed local port answers at once.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            ResetSettings();
        }

        public static void ResetSettings()
        {
            File.WriteAllText(Path.Combine(NSBundle.MainBundle.ResourcePath, "Settings.plist"), "<plist version=\"1.0\"><dict/></plist>");
        }

        public static string Settings
        {
            get { return File.ReadAllText(Path.Combine(NSBundle.MainBundle.ResourcePath, "Settings.plist")); }
        }

        /// <summary>
        /// Runs MainClass.Main on a new copy of the example document and returns what it printed.
        /// </summary>
        public static string Run(params string[] commands)
        {
            Document = Path.Combine(Path.GetTempPath(), "melvolin-test-" + Guid.NewGuid().ToString("N") + ".json");
            File.Copy(Path.Combine(Root, "stubs/photoshop/example.json"), Document);
            Environment.SetEnvironmentVariable("PHOTOSHOP_DOCUMENT", Document);
            var main = typeof(AppDelegate).Assembly.GetType("MELVOLIN.Assistor.Lite.Mac.MainClass")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var output = new StringWriter();
            TextWriter stdout = Console.Out;
            TextReader stdin = Console.In;
            Console.SetIn(new StringReader(string.Join("\n", commands) + "\nquit\n"));
            Console.SetOut(output);
            try
            {
                main.Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetIn(stdin);
            }
            return output.ToString();
        }

        /// <summary>
        /// The text `show` last printed for the control of that name.
        /// </summary>
        public static string Shown(string output, string name)
        {
            var matches = Regex.Matches(output, "^\\s+" + Regex.Escape(name) + " \\S+ \"(.*)\"(.*)$", RegexOptions.Multiline);
            Assert.True(matches.Count > 0, name + " was not shown:\n" + output);
            var last = matches[matches.Count - 1];
            return last.Groups[1].Value + last.Groups[2].Value.TrimEnd('\r');
        }

        /// <summary>
        /// Waits for the Photoshop stand-in's document to fulfil the condition; the scripts run apart
        /// from the app.
        /// </summary>
        public static Dictionary<string, object> WaitForDocument(Func<Dictionary<string, object>, bool> condition)
        {
            var watch = Stopwatch.StartNew();
            Dictionary<string, object> document;
            do
            {
                Thread.Sleep(100);
                try
                {
                    document = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(File.ReadAllText(Document));
                }
                catch (ArgumentException)
                {
                    document = null;
                }
            }
            while ((document == null || !condition(document)) && watch.Elapsed < TimeSpan.FromSeconds(20));
            Assert.True(document != null && condition(document), "document: " + File.ReadAllText(Document));
            return document;
        }

        public static IEnumerable<Dictionary<string, object>> List(Dictionary<string, object> document, string key)
        {
            return ((System.Collections.ArrayList)document[key]).Cast<Dictionary<string, object>>();
        }

        public static double[] Guides(Dictionary<string, object> document, string direction)
        {
            return List(document, "guides").Where(g => (string)g["direction"] == direction)
                .Select(g => Math.Round(Convert.ToDouble(g["coordinate"]), 2)).OrderBy(c => c).ToArray();
        }

        public static int LogMark()
        {
            return File.Exists(LogFile) ? File.ReadAllLines(LogFile).Length : 0;
        }

        public static string[] LogSince(int mark)
        {
            return File.ReadAllLines(LogFile).Skip(mark).ToArray();
        }
    }
}
