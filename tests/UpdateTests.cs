/*
 * Runs the update check and merge against a local Python server that serves a copy of the built
 * app over TLS. Each instance gets its own temporary root holding two copies of the app: the
 * installed bundle and the release. It starts the server on a free loopback port, routes web
 * requests through it and trusts its certificate by hash, and Dispose undoes all of this. Tests
 * then change the release, or hand UpdateContext item lists built in code, and check the bundle's
 * files, the raised events or what the app printed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using MELVOLIN.Common.Update;
using Mono.Unix;
using Xunit;

namespace MELVOLIN.Tests
{
    /// <summary>
    /// The update check and merge against the update-service stand-in serving a release folder
    /// over TLS, with its certificate trusted by this process and by the app's Mono store.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's folders apart, and Dispose deletes the whole
        /// tree.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "melvolin-update-" + Guid.NewGuid().ToString("N"));
        readonly string _bundle;
        readonly string _release;
        readonly Process _server;
        readonly string _proxy;
        readonly string _certificate;
        /// <summary>
        /// Only the certificate callback sets this, so true shows that at least one connection
        /// negotiated TLS.
        /// </summary>
        bool _overTls;

        public UpdateTests()
        {
            _bundle = Path.Combine(_root, "MELVOLINAssistorLite.app");
            _release = Path.Combine(_root, "release");
            foreach (var folder in new[] { _bundle, _release })
            {
                Copy(Path.Combine(App.Root, "001_MELVOLINAssistorLiteMac/bin/MELVOLINAssistorLite.app"), folder);
            }
            // This file exists only in the bundle and is absent from the release, so the check
            // must ignore it.
            Write(_bundle, "Contents/Resources/local-only.txt", "not listed");

            // Listening on port 0 lets the system choose a free port, which is read back and then
            // released for the server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _certificate = Path.Combine(_root, "update.pem");
            _server = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" \"{1}\" {2} \"{3}\"", Path.Combine(App.Root, "stubs/update-service/server.py"), _release, port, _certificate)) { UseShellExecute = false });
            // Polls up to 100 times, 100 ms apart, until a connection succeeds. The certificate
            // file is read only after that, because this class never writes it.
            for (var i = 0; i < 100 && !Listening(port); i++)
            {
                Thread.Sleep(100);
            }
            _proxy = "http://127.0.0.1:" + port;
            // The proxy is process-wide, so every WebRequest the tested code makes goes to this
            // server whatever host its URL names.
            WebRequest.DefaultWebProxy = new WebProxy(_proxy);
            var hash = new X509Certificate(_certificate).GetCertHashString();
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) =>
            {
                _overTls = true;
                // Accepts a certificate whose chain already validates, or the server's own
                // certificate matched by hash.
                return errors == SslPolicyErrors.None || cert.GetCertHashString() == hash;
            };
        }

        public void Dispose()
        {
            Process.GetProcessById(_server.Id).Kill();
            // The proxy and the callback are static, so both are replaced to keep later tests in
            // this process away from the killed server and its certificate.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            ServicePointManager.ServerCertificateValidationCallback = null;
            Directory.Delete(_root, true);
        }

        static bool Listening(int port)
        {
            try
            {
                // Connecting and closing at once proves that the port accepts, and a refused
                // connection throws SocketException.
                using (new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        static void Copy(string source, string target)
        {
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // Dropping the source path and one separator gives the file's relative path, which
                // is rebuilt under target.
                var path = Path.Combine(target, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.Copy(file, path);
            }
        }

        static void Write(string folder, string name, string text)
        {
            var path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        bool Check()
        {
            // Passes the Contents/MacOS folder inside the bundle, so the check works on the
            // enclosing bundle.
            return UpdateContext.CheckForUpdate(3, 2, Path.Combine(_bundle, "Contents/MacOS"));
        }

        /// <summary>
        /// Starts the app from its bundle as its own process, through the stand-in whose certificate
        /// its Mono store trusts, and returns what it printed.
        /// </summary>
        async Task<string> RunApp()
        {
            var config = Path.Combine(_root, "config");
            // cert-sync adds the server certificate to a user store under the config folder, and
            // the app gets the same XDG_CONFIG_HOME so that Mono looks there.
            var sync = new ProcessStartInfo("cert-sync", string.Format("--quiet --user \"{0}\"", _certificate)) { UseShellExecute = false };
            sync.EnvironmentVariables["XDG_CONFIG_HOME"] = config;
            Process.Start(sync).WaitForExit();
            var start = new ProcessStartInfo("mono", "MELVOLINAssistorLite.exe")
            {
                WorkingDirectory = Path.Combine(_bundle, "Contents/MacOS"),
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["http_proxy"] = _proxy;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = config;
            var app = Process.Start(start);
            // Reading starts before the wait so that a full pipe cannot stall the app. A kill
            // after 60 seconds ends the stream and lets the read finish.
            var output = app.StandardOutput.ReadToEndAsync();
            if (!app.WaitForExit(60000))
            {
                Process.GetProcessById(app.Id).Kill();
            }
            return await output;
        }

        UpdateContext Context(params string[] names)
        {
            var context = new UpdateContext("Product", 3, 2) { WorkingDirectory = _bundle };
            context.UpdateInformation = new UpdateInformation { DownloadUrl = "http://update-service.example", Items = new List<CloudStorageFile>() };
            foreach (var name in names)
            {
                // FilePath is the name under /files, and a test may overwrite it to fetch a
                // different file from the one named.
                context.UpdateInformation.Items.Add(new CloudStorageFile { FileName = name, FilePath = "/files" + name, MD5 = "x", Length = 1 });
            }
            return context;
        }

        [Fact]
        public void CheckFindsChangedAndMissingFilesAndIgnoresUnlistedOnes()
        {
            // Bundle and release match in every listed file, so no update is found, but the call
            // still reached the server over TLS.
            Assert.False(Check());
            Assert.True(_overTls);
            Write(_release, "Contents/Resources/added.txt", "new");
            Assert.True(Check());
            File.Delete(Path.Combine(_release, "Contents/Resources/added.txt"));
            Write(_release, "Contents/Resources/Settings.plist", "<plist>changed</plist>");
            Assert.True(Check());
            // A folder outside any bundle is checked as itself.
            Assert.False(UpdateContext.CheckForUpdate(3, 2, _release));
        }

        [Fact]
        public async Task TheAppStartedFromItsBundleMergesTheReleaseThroughTheUpdateSheetAndEnds()
        {
            Write(_release, "Contents/Resources/Settings.plist", "<plist>changed</plist>");
            Write(_release, "Contents/Resources/added.txt", "new");

            Assert.Contains("Update Success", await RunApp());
            Assert.Equal("<plist>changed</plist>", File.ReadAllText(Path.Combine(_bundle, "Contents/Resources/Settings.plist")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(_bundle, "Contents/Resources/added.txt")));
        }

        [Fact]
        public void ANameThatClimbsOutOfTheBundleIsSkipped()
        {
            var context = Context("/../../escaped.txt");
            // The download points at a real file, so the climbing FileName alone decides where it
            // would land.
            context.UpdateInformation.Items[0].FilePath = "/files/Contents/Resources/Settings.plist";

            context.Start();

            Assert.False(File.Exists(Path.Combine(_root, "escaped.txt")));
            Assert.False(File.Exists(Path.Combine(_bundle, "escaped.txt")));
        }

        [Fact]
        public void AFileTheServiceCannotSendFailsTheUpdateAndNothingIsMerged()
        {
            Write(_release, "Contents/Resources/Settings.plist", "<plist>changed</plist>");
            // The release has no missing.txt, so one download fails even though the changed plist
            // could be fetched.
            var context = Context("/Contents/Resources/Settings.plist", "/Contents/Resources/missing.txt");
            var failed = false;
            context.Fail += delegate { failed = true; };
            context.Successe += delegate { Assert.Fail("Successe raised"); };

            context.Start();

            Assert.True(failed);
            // The plist that could be fetched is still the old one, so a failure merges nothing.
            Assert.NotEqual("<plist>changed</plist>", File.ReadAllText(Path.Combine(_bundle, "Contents/Resources/Settings.plist")));
        }

        [Fact]
        public async Task AnUpdateThatFailsIsReportedAndLeavesTheBundleNotWorldWritable()
        {
            // The new release makes a folder of what was a file.
            Write(_bundle, "Contents/Resources/Help", "old help");
            Write(_release, "Contents/Resources/Help/index.html", "new help");

            Assert.Contains("alert: Update Fail", await RunApp());
            // However the update changes rights along the way, the bundle folder must end without
            // write permission for others.
            Assert.False(new UnixDirectoryInfo(_bundle).FileAccessPermissions.HasFlag(FileAccessPermissions.OtherWrite));
        }
    }
}
