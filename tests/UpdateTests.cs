using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MELVOLIN.Common.Update;
using Xunit;

namespace MELVOLIN.Tests
{
    /// <summary>
    /// The update check and merge against the update-service stand-in serving a release folder.
    /// </summary>
    public class UpdateTests : IDisposable
    {
        readonly string _root = Path.Combine(Path.GetTempPath(), "melvolin-update-" + Guid.NewGuid().ToString("N"));
        readonly string _bundle;
        readonly string _release;
        readonly Process _server;

        public UpdateTests()
        {
            _bundle = Path.Combine(_root, "Product.app");
            _release = Path.Combine(_root, "release");
            foreach (var folder in new[] { _bundle, _release })
            {
                Write(folder, "Contents/MacOS/Product.exe", "version 1");
                Write(folder, "Contents/Resources/Settings.plist", "<plist/>");
            }
            Write(_bundle, "Contents/Resources/local-only.txt", "not listed");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" \"{1}\" {2}", Path.Combine(App.Root, "stubs/update-service/server.py"), _release, port)) { UseShellExecute = false });
            for (var i = 0; i < 100 && !Listening(port); i++)
            {
                Thread.Sleep(100);
            }
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            _server.Kill();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            Directory.Delete(_root, true);
        }

        static bool Listening(int port)
        {
            try
            {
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

        static void Write(string folder, string name, string text)
        {
            var path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        bool Check()
        {
            return UpdateContext.CheckForUpdate(3, 2, Path.Combine(_bundle, "Contents/MacOS"));
        }

        [Fact]
        public void CheckFindsChangedAndMissingFilesAndIgnoresUnlistedOnes()
        {
            Assert.False(Check());
            Write(_release, "Contents/Resources/Settings.plist", "<plist>changed</plist>");
            Assert.True(Check());
            Write(_release, "Contents/Resources/Settings.plist", "<plist/>");
            Write(_release, "Contents/Resources/added.txt", "new");
            Assert.True(Check());
        }

        [Fact]
        public void StartMergesTheNewFilesIntoTheBundle()
        {
            Write(_release, "Contents/Resources/Settings.plist", "<plist>changed</plist>");
            var context = new UpdateContext("Product", 3, 2) { WorkingDirectory = Path.Combine(_bundle, "Contents/MacOS") };
            var succeeded = false;
            context.Successe += (sender, e) => succeeded = true;

            context.DownloadUpdateInformations();
            context.Start();

            Assert.True(succeeded);
            Assert.Equal("<plist>changed</plist>", File.ReadAllText(Path.Combine(_bundle, "Contents/Resources/Settings.plist")));
            Assert.Equal("not listed", File.ReadAllText(Path.Combine(_bundle, "Contents/Resources/local-only.txt")));
            Assert.Equal(new[] { Path.Combine(_bundle, "Contents") }, Directory.GetDirectories(_bundle));
        }

        [Fact]
        public void ANameThatClimbsOutOfTheBundleIsSkipped()
        {
            var context = new UpdateContext("Product", 3, 2) { WorkingDirectory = _bundle };
            context.UpdateInformation = new UpdateInformation
            {
                DownloadUrl = "http://update-service.example",
                Items = new List<CloudStorageFile>
                {
                    new CloudStorageFile { FileName = "/../../escaped.txt", FilePath = "/files/Contents/Resources/Settings.plist", MD5 = "x", Length = 1 }
                }
            };

            context.Start();

            Assert.False(File.Exists(Path.Combine(_root, "escaped.txt")));
            Assert.False(File.Exists(Path.Combine(_bundle, "escaped.txt")));
        }
    }
}
