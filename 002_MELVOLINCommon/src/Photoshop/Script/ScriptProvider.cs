using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using MELVOLIN.Common.Update.Mac;

namespace MELVOLIN.Common.Photoshop.Script
{
    /// <summary>
    /// Runs the embedded Photoshop scripts through AppleScript's do javascript.
    /// </summary>
    public static class ScriptProvider
    {
        private static readonly Dictionary<ScriptMethodType, string> Scripts = new Dictionary<ScriptMethodType, string>();

        /// <summary>
        /// Reads each method's script from the embedded resources.
        /// </summary>
        public static void Initialize()
        {
            foreach (ScriptMethodType method in Enum.GetValues(typeof(ScriptMethodType)))
            {
                using (var stream = typeof(ScriptProvider).Assembly.GetManifestResourceStream("MELVOLIN.Common.Photoshop.Script." + method + ".js"))
                using (var reader = new StreamReader(stream))
                {
                    Scripts[method] = reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Declares each argument as a JavaScript variable ahead of the method's script and hands the
        /// whole to Photoshop.
        /// </summary>
        public static void Execute(ScriptMethodType method, Dictionary<string, object> args)
        {
            var script = new StringBuilder();
            if (args != null)
            {
                foreach (var arg in args)
                {
                    script.AppendFormat("var {0} = {1};\n", arg.Key, ToJavaScript(arg.Value));
                }
            }
            script.Append(Scripts[method]);
            var appleScript = "tell application id \"com.adobe.Photoshop\" to do javascript \""
                + script.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
            SystemUtils.Execute("osascript", string.Empty, appleScript);
        }

        private static string ToJavaScript(object value)
        {
            if (value == null)
            {
                return "null";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
