// Stand-in for AppleScriptSlim.dll (AppleScript through macOS's OSA), which exists only on macOS.
// It runs "do shell script" scripts: string literals joined with &, "quoted form of", and
// "with administrator privileges" (here the command runs as the user that started the app).
using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace MonoDevelop.MacInterop
{
	public static class AppleScript
	{
		static readonly Regex Script = new Regex (@"^\s*do shell script\s+(.*?)(\s+with administrator privileges)?\s*$", RegexOptions.Singleline);
		static readonly Regex Term = new Regex (@"\G\s*(quoted form of\s+)?""((?:[^""\\]|\\.)*)""\s*(&|$)", RegexOptions.Singleline);

		/// <summary>Runs the script's shell command through /bin/sh and returns its output.</summary>
		public static string Run (string script)
		{
			var match = Script.Match (script);
			if (!match.Success)
				throw new InvalidOperationException ("AppleScript not supported: " + script);
			var command = new StringBuilder ();
			var expression = match.Groups [1].Value;
			var position = 0;
			while (position < expression.Length) {
				var term = Term.Match (expression, position);
				if (!term.Success)
					throw new InvalidOperationException ("AppleScript syntax error: " + expression.Substring (position));
				var text = Regex.Unescape (term.Groups [2].Value);
				command.Append (term.Groups [1].Success ? "'" + text.Replace ("'", "'\\''") + "'" : text);
				position = term.Index + term.Length;
			}
			var start = new ProcessStartInfo ("/bin/sh") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			start.Arguments = "-c \"" + command.ToString ().Replace ("\\", "\\\\").Replace ("\"", "\\\"") + "\"";
			using (var process = Process.Start (start)) {
				var output = process.StandardOutput.ReadToEnd ();
				var error = process.StandardError.ReadToEnd ();
				process.WaitForExit ();
				if (process.ExitCode != 0)
					throw new InvalidOperationException (error.Trim ());
				return output.TrimEnd ('\n');
			}
		}
	}
}
