/*
 * Helpers for Mac and Unix: running AppleScript through a method reflected from an embedded
 * assembly, reading the private root path of isolated storage, starting plain processes, and
 * launching an app through an embedded starter program. The static constructor loads the assembly
 * once, so ChangePermission needs no other setup first. ProcessStart relies on GetRootDir to find
 * where it wrote the starter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.IO.IsolatedStorage;

namespace MELVOLIN.Common.Update.Mac
{
    public static class SystemUtils
    {
        static MethodInfo appleScriptRunMethod;

        /// <summary>
        /// Reads the embedded assembly bytes, loads them in memory and keeps the static Run(string)
        /// method for later invocation. A failure here makes every member of the type unusable,
        /// because the type initializer does not run again.
        /// </summary>
        static SystemUtils()
        {
            using (var stream = typeof(SystemUtils).Assembly.GetManifestResourceStream("MELVOLIN.Common.Update.Mac.External.AppleScriptSlim.dll"))
            {
                var buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
                var assembly = Assembly.Load(buffer);
                var appleScriptType = assembly.GetType("MonoDevelop.MacInterop.AppleScript");
                appleScriptRunMethod = appleScriptType.GetMethod("Run", new Type[] { typeof(string) });
            }
        }

        /// <summary>
        /// Neither branch uses a public API: on Mac it reads the non-public Root property,
        /// elsewhere the non-public m_RootDir field. If the member is missing, the result is a
        /// NullReferenceException.
        /// </summary>
        public static string GetRootDir(this IsolatedStorageFile file)
        {
            if (Platform.RunningPlatform == PlatformType.Mac)
            {
                return file.GetType().GetProperty("Root", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(file, null).ToString();
            }
            return file.GetType().GetField("m_RootDir", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(file).ToString();
        }

        public static string Execute(string processName, string arguments, string input = null)
        {
            var returnValue = string.Empty;
            using (var process = new Process())
            {
                // Input is redirected only so that it can be written below; closing it signals end
                // of input to the child.
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = processName;
                process.StartInfo.Arguments = arguments;
                process.Start();

                if (!string.IsNullOrEmpty(input))
                {
                    process.StandardInput.Write(input);
                    process.StandardInput.Close();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Builds a single AppleScript do shell script line that runs chmod -R, passing the
        /// permission and the path through quoted form, and optionally asks for administrator
        /// privileges. Any exception is written to the console and returns false.
        /// </summary>
        public static bool ChangePermission(string path, string permission, bool requireAdministrator = true)
        {
            try
            {
                appleScriptRunMethod.Invoke(null, new object[] { "do shell script \"chmod -R \" & quoted form of \"" + EscapeAppleScript(permission) + "\" & \" \" & quoted form of \"" + EscapeAppleScript(path) + "\"" + (requireAdministrator ? " with administrator privileges" : string.Empty) });
                Console.WriteLine("Permission Changed");
                return true;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped, because the reverse order would
        /// double the backslash just added before each quote. For example, a"b becomes a\"b and a\b
        /// becomes a\\b; null becomes an empty string.
        /// </summary>
        private static string EscapeAppleScript(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Rewrites the embedded starter into isolated storage on every call, gives it owner read,
        /// write and execute plus execute for others, then runs it with the quoted app path as its
        /// only argument. Errors are only written to the console.
        /// </summary>
        public static void ProcessStart(string appPath)
        {
            try
            {
                using (var isolatedfile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (isolatedfile.FileExists("process_starter"))
                    {
                        isolatedfile.DeleteFile("process_starter");
                    }
                    using (var stream = typeof(SystemUtils).Assembly.GetManifestResourceStream("MELVOLIN.Common.Update.Mac.External.process_starter"))
                    {
                        var buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, buffer.Length);
                        using (var file = isolatedfile.OpenFile("process_starter", FileMode.Create))
                        {
                            file.Write(buffer, 0, buffer.Length);
                        }

                        var isolatedPath = isolatedfile.GetRootDir();
                        var filePath = isolatedPath + "/process_starter";
                        Mono.Posix.Syscall.chmod(filePath, Mono.Posix.FileMode.S_IRUSR | Mono.Posix.FileMode.S_IWUSR | Mono.Posix.FileMode.S_IXUSR | Mono.Posix.FileMode.S_IXOTH);
                        Process.Start(filePath, "\"" + EscapeAppleScript(appPath) + "\"");
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
        }
    }
}
