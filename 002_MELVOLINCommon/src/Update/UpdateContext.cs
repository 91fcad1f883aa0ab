/*
 * Runs a product update against a JSON manifest fetched from an update service.
 * DownloadUpdateInformations must succeed first, because BuildSyncItems, Start and Startup all
 * read UpdateInformation. Start scans the local directory, pairs files with manifest entries by
 * relative name, copies the local files that will change into a backup folder, downloads the
 * changed files into a temporary folder, merges that folder over the local directory and deletes
 * both temporary folders, reporting through the state, progress, success and fail events.
 * CheckForUpdate makes the same comparison without downloading, writes it to a log in the system
 * temp folder and reports whether anything needs downloading.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;

namespace MELVOLIN.Common.Update
{
    public class UpdateContext
    {
        #region event

        /// <summary>
        /// Receives plain status text; failure messages from backup or download are also sent here
        /// before Fail is raised.
        /// </summary>
        public event StateChangedHandler StateChanged;

        /// <summary>
        /// Raised with the index of the item in progress and the total item count, which includes
        /// skipped items.
        /// </summary>
        public event ProgressChangedHandler ProgressChanged;

        public event EventHandler Successe;
        public event EventHandler Fail;

        #endregion event

        /// <summary>
        /// The product id and alias are appended as path segments to form the manifest address.
        /// </summary>
        private const string UpdateServiceUri = "https://update-service.example/update/GetLastestVersionFiles/";
        /// <summary>
        /// Both temporary folders sit inside LocalDirectory, so any leftovers are picked up by the
        /// next scan; their files get names that begin with the folder name and are dropped unless
        /// the manifest lists such names.
        /// </summary>
        private const string TempDownloadDirectoryName = "_StorageSyncDownload";
        private const string TempBackupDirectoryName = "_StorageSyncBackup";

        public string ProductName { get; set; }
        public UpdateInformation UpdateInformation { get; set; }
        public string WorkingDirectory { get; set; }

        /// <summary>
        /// On Mac and Unix the path is cut right after the first .app, compared case-insensitively,
        /// so an app started from inside its bundle updates the whole bundle; for example,
        /// /Applications/X.app/Contents/MacOS gives /Applications/X.app (the index of .app plus 4
        /// characters).
        /// </summary>
        public string LocalDirectory
        {
            get
            {
                var baseDirectory = WorkingDirectory ?? Environment.CurrentDirectory;
                if (Environment.OSVersion.Platform == PlatformID.MacOSX || Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    var indexOf = baseDirectory.IndexOf(".app", StringComparison.OrdinalIgnoreCase);
                    if (indexOf < 0)
                        return baseDirectory;
                    return baseDirectory.Substring(0, indexOf + 4);
                }
                return baseDirectory;
            }
        }

        public string TempDownloadDirectory
        {
            // Manifest and local names are appended to these paths directly, so a path is only
            // well formed when the name starts with a separator.
            get { return LocalDirectory + Path.DirectorySeparatorChar + TempDownloadDirectoryName; }
        }
        public string TempBackupDirectory
        {
            get { return LocalDirectory + Path.DirectorySeparatorChar + TempBackupDirectoryName; }
        }
        public int ProductId { get; set; }
        public int ProductAlias { get; set; }

        public UpdateContext(string productName, int productId, int productAlias)
        {
            ProductName = productName;
            ProductId = productId;
            ProductAlias = productAlias;
        }

        /// <summary>
        /// Any failure, including a failed manifest download, is written to the console and treated
        /// as no update.
        /// </summary>
        public static bool CheckForUpdate(int productId, int productAlias, string workingDirectory = null)
        {
            try
            {
                var ctx = new UpdateContext(string.Empty, productId, productAlias);
                ctx.WorkingDirectory = workingDirectory;
                return ctx.CheckForUpdate();
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
                return false;
            }
        }

        #region event handler

        protected virtual void OnStateChanged(string statemessage)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            var handler = StateChanged;
            if (handler != null)
            {
                handler(statemessage);
            }
        }

        protected virtual void OnProgressChanged(int current, int total, string message)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(current, total, message);
            }
        }

        #endregion event handler

        /// <summary>
        /// Either returns true or throws. A null result from DownloadObject, which covers network
        /// and JSON errors, and every other failure all end in a single exception with a fixed
        /// message.
        /// </summary>
        public bool DownloadUpdateInformations()
        {
            try
            {
                UpdateInformation info = null;
                using (var webClient = new WebClient())
                {
                    info = webClient.DownloadObject<UpdateInformation>(string.Format("{0}{1}/{2}", UpdateServiceUri, ProductId, ProductAlias));
                    if (info == null)
                    {
                        throw new Exception("Update Information is invalid. Please try again");
                    }

                    foreach (var item in info.Items)
                    {
                        // FilePath is the download path relative to DownloadUrl, and no separator
                        // is inserted, so BaseDirectory v2 and name /bin/a.dll give v2/bin/a.dll.
                        item.FilePath = info.BaseDirectory + item.FileName;
                    }
                }
                // Assigned only after every item has its FilePath, so a failure leaves the
                // previous manifest in place.
                UpdateInformation = info;
            }
            catch (Exception exc)
            {
                throw new Exception("Update Information download failed. Please try again.");
            }
            return true;
        }
        /// <summary>
        /// Keys are manifest names; a repeated name keeps one item whose CloudFile is the last
        /// matching entry. Local files are matched after backslashes are turned into slashes, and
        /// local files the manifest does not list are ignored, so every item has a CloudFile and
        /// Initialize yields only Skip or Download.
        /// </summary>
        private List<StorageSyncItem> BuildSyncItems(IEnumerable<LocalFile> localFiles)
        {
            // cloud items
            var itemDictionary = new Dictionary<string, StorageSyncItem>();
            foreach (var cloudStorageFile in UpdateInformation.Items)
            {
                StorageSyncItem item = null;
                if (!itemDictionary.TryGetValue(cloudStorageFile.FileName, out item))
                {
                    item = new StorageSyncItem();
                    itemDictionary.Add(cloudStorageFile.FileName, item);
                }
                item.CloudFile = cloudStorageFile;
            }

            // local items
            foreach (var localFile in localFiles)
            {
                StorageSyncItem item = null;
                var filename = localFile.FileName.Replace('\\', '/');
                if (!itemDictionary.TryGetValue(filename, out item))
                {
                    continue;
                }
                item.LocalFile = localFile;
            }
            var items = new List<StorageSyncItem>(itemDictionary.Values);
            // Initialize runs only now, once both sides are attached, because its decision depends
            // on the local file.
            items.ForEach(s => s.Initialize());
            return items;
        }

        /// <summary>
        /// Fetches every Download item into the temporary download folder, mirroring manifest
        /// paths. The first item that still fails after three attempts ends the loop, and its
        /// exception message is returned along with false.
        /// </summary>
        private bool DownloadUpdatedFiles(IEnumerable<StorageSyncItem> syncItems, out string message)
        {
            message = string.Empty;
            try
            {
                // Materialized once so that Count and indexing do not enumerate the sequence
                // again.
                var collection = syncItems as IList<StorageSyncItem> ?? syncItems.ToList();

                OnProgressChanged(0, collection.Count, "Start Download And Update");

                using (var client = new WebClient())
                for (var i = 0; i < collection.Count; i++)
                {
                    var item = collection[i];
                    if (item.SyncType != StorageSyncItem.StorageSyncType.Download)
                    {
                        continue;
                    }
                    var filepath = string.Format("{0}{1}", TempDownloadDirectory, item.CloudFile.FileName.Replace("/", Path.DirectorySeparatorChar.ToString()));
                    // Names that resolve outside the download folder, for example through ..
                    // segments, are skipped without an error.
                    if (!IsWithinDirectory(filepath, TempDownloadDirectory))
                    {
                        continue;
                    }
                    var path = Path.GetDirectoryName(filepath);
                    if (path != null)
                        Directory.CreateDirectory(path);
                    // A file left by an earlier interrupted run is kept when its hash equals the
                    // manifest MD5, so a rerun resumes instead of downloading again; otherwise the
                    // file is removed before the new download.
                    if (File.Exists(filepath))
                    {
                        var localfilehash = LocalFile.ComputeHash(new FileInfo(filepath));
                        if (localfilehash == item.CloudFile.MD5)
                        {
                            continue;
                        }
                        File.Delete(filepath);
                    }

                    int retry;
                    // Attempts run with retry set to 0, 1 and 2. A failure on the first two is
                    // ignored and retried; a failure on the third is rethrown to the outer catch.
                    for (retry = 0; retry < 3; retry++)
                    {
                        try
                        {
                            OnProgressChanged(i, collection.Count, item.CloudFile.FileName);
                            client.DownloadFile(UpdateInformation.DownloadUrl + item.CloudFile.FilePath, filepath);
                            break;
                        }
                        catch (Exception exc)
                        {
                            if (retry == 2)
                                throw;
                        }
                    }
                }
                OnProgressChanged(collection.Count, collection.Count, "Complete");
            }
            catch (Exception exc)
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = exc.Message;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the current local version of each file about to be replaced into the backup
        /// folder under the same relative path; new files with no local copy need no backup. The
        /// first copy that fails stops the loop, and its file name and error are returned.
        /// </summary>
        private bool BackupUpdatedFiles(IEnumerable<StorageSyncItem> syncItems, out string message)
        {
            message = string.Empty;
            var processing = string.Empty;
            try
            {
                if (!Directory.Exists(TempBackupDirectory))
                    Directory.CreateDirectory(TempBackupDirectory);
                foreach (var storageSyncItem in syncItems.Where(storageSyncItem => storageSyncItem.SyncType == StorageSyncItem.StorageSyncType.Download))
                {
                    if (storageSyncItem.LocalFile == null)
                        continue;
                    processing = storageSyncItem.LocalFile.FileName;
                    storageSyncItem.LocalFile.CopyTo(string.Format("{0}{1}", TempBackupDirectory, storageSyncItem.LocalFile.FileName));
                }
            }
            catch (Exception exc)
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = processing + "\n" + exc.Message;
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// Exceptions from the manifest download are not caught here and reach the static wrapper.
        /// The log name depends only on the product id and alias, so each check overwrites the
        /// previous log.
        /// </summary>
        private bool CheckForUpdate()
        {
            DownloadUpdateInformations();

            var localFiles = Directory.Exists(LocalDirectory)
                ? Directory.GetFiles(LocalDirectory, "*.*", SearchOption.AllDirectories)
                    .Select(file => new LocalFile(file, LocalDirectory))
                    .ToList()
                : new List<LocalFile>();

            List<StorageSyncItem> syncItems = BuildSyncItems(localFiles);
            bool isUpdateable = false;
            var consolelog = new System.Text.StringBuilder();
            foreach (var storageSyncItem in syncItems)
            {
                consolelog.AppendLine(storageSyncItem.ToString());
                if (storageSyncItem.SyncType == StorageSyncItem.StorageSyncType.Download)
                    isUpdateable = true;
            }
            var tempsyncdatapath = Path.Combine(Path.GetTempPath(), "syrira_update_log_" + ProductId + "_" + ProductAlias + ".txt");
            File.WriteAllText(tempsyncdatapath, consolelog.ToString());
            return isUpdateable;
        }

        /// <summary>
        /// Start MELVOLIN.Studio Update
        /// </summary>
        public void Start()
        {
            OnStateChanged("Start Update");
            OnStateChanged("Initialize Local Files");

            // Every file under LocalDirectory is listed recursively, including any files left in
            // the temporary folders.
            var localFiles = Directory.Exists(LocalDirectory)
                ? Directory.GetFiles(LocalDirectory, "*.*", SearchOption.AllDirectories)
                    .Select(file => new LocalFile(file, LocalDirectory))
                    .ToList()
                : new List<LocalFile>();

            OnStateChanged("Initialize Remote Files");
            List<StorageSyncItem> syncItems = BuildSyncItems(localFiles);

            // Both backup and download must succeed before anything in LocalDirectory changes. On
            // failure, Fail is raised and the temporary folders are kept, so a later run can reuse
            // the downloaded files.
            string message = string.Empty;
            OnStateChanged("Backup original source file");
            if (!BackupUpdatedFiles(syncItems, out message))
            {
                OnStateChanged(message);
                if (Fail != null)
                {
                    Fail(this, EventArgs.Empty);
                }
                return;
            }

            if (!DownloadUpdatedFiles(syncItems, out message))
            {
                OnStateChanged(message);
                if (Fail != null)
                {
                    Fail(this, EventArgs.Empty);
                }
                return;
            }

            // Copies downloaded files over existing ones; local files that are not in the download
            // folder stay in place.
            MergeDirectory(TempDownloadDirectory, LocalDirectory);

            // The backup is kept only until the merge finishes and is deleted together with the
            // downloads.
            if (Directory.Exists(TempBackupDirectory))
                Directory.Delete(TempBackupDirectory, true);
            if (Directory.Exists(TempDownloadDirectory))
                Directory.Delete(TempDownloadDirectory, true);
            OnStateChanged("Complete Update");
            if (Successe != null)
            {
                Successe(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Both paths are made absolute, and the base gets a trailing separator so that a sibling
        /// such as /a/bc does not count as inside /a/b. The comparison is ordinal and therefore
        /// case-sensitive, and an empty base means the current directory.
        /// </summary>
        private static bool IsWithinDirectory(string path, string baseDirectory)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            var fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }

        /// <summary>
        /// Recursively copies files with overwrite and creates any missing subfolders. The source
        /// is left as it is, and nothing happens when the source is missing or is the target
        /// itself.
        /// </summary>
        private void MergeDirectory(string sourceDirectory, string targetDirectory)
        {
            var sourceInfo = new DirectoryInfo(sourceDirectory);
            var targetInfo = new DirectoryInfo(targetDirectory);

            if (!sourceInfo.Exists)
                return;
            if (sourceInfo.FullName.Equals(targetInfo.FullName, StringComparison.OrdinalIgnoreCase))
                return;
            if (!Directory.Exists(targetInfo.FullName))
            {
                Directory.CreateDirectory(targetInfo.FullName);
            }

            foreach (var fileinfo in sourceInfo.GetFiles())
            {
                Console.WriteLine(@"Copying {0}/{1}", targetInfo.FullName, fileinfo.Name);
                fileinfo.CopyTo(Path.Combine(targetInfo.ToString(), fileinfo.Name), true);
            }
            foreach (var dirinfo in sourceInfo.GetDirectories())
            {
                var folder = targetInfo.CreateSubdirectory(dirinfo.Name);
                MergeDirectory(dirinfo.FullName, folder.FullName);
            }
        }

        /// <summary>
        /// Launches the manifest StartupFile, relative to LocalDirectory, directly on Windows and
        /// through the embedded starter elsewhere. It does nothing when no startup file is set or
        /// when the path leaves LocalDirectory, and it swallows every exception, including one
        /// caused by a missing UpdateInformation.
        /// </summary>
        public void Startup()
        {
            try
            {
                if (string.IsNullOrEmpty(UpdateInformation.StartupFile))
                {
                    return;
                }

                var file = LocalDirectory + UpdateInformation.StartupFile;
                if (!IsWithinDirectory(file, LocalDirectory))
                {
                    return;
                }

                if (Platform.RunningPlatform == PlatformType.Windows)
                {
                    Process.Start(file);
                }
                else
                {
                    Mac.SystemUtils.ProcessStart(file);
                }
            }
            catch (Exception exc)
            {
            }
        }
    }
}
