/*
 * Wraps a file under the local install directory so that it can be matched to a manifest entry by
 * relative name, compared by size and hash, copied into a backup folder or deleted.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace MELVOLIN.Common.Update
{
    public class LocalFile : ISyncFile
    {
        private string _MD5;
        private readonly FileInfo _file;
        private readonly string _baseDirectory;

        public string FileName
        {
            // Cuts off the base directory by length alone, so the base must be a prefix of the
            // full path; for example, base /opt/app and file /opt/app/bin/a.dll give /bin/a.dll.
            get { return _file.FullName.Substring(_baseDirectory.Length); }
        }

        public string MD5
        {
            // The hash is computed on first read and then cached, so later changes to the file do
            // not show up here.
            get { return _MD5 ?? (_MD5 = ComputeHash()); }
        }

        public long Length
        {
            get { return _file.Length; }
        }

        public LocalFile(string file, string localDirectory)
        {
            _file = new FileInfo(file);
            _baseDirectory = localDirectory;
        }

        public void Delete()
        {
            if (_file.Exists)
            {
                _file.Delete();
            }
        }

        public void CopyTo(string destination)
        {
            var path = Path.GetDirectoryName(destination);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // FileInfo.CopyTo without overwrite throws when the destination already exists, so any
            // old copy is removed first.
            if (File.Exists(destination))
            {
                File.Delete(destination);
            }
            _file.CopyTo(destination);
        }

        private string ComputeHash()
        {
            return ComputeHash(_file);
        }

        public static string ComputeHash(FileInfo file)
        {
            // Produces Base64 of the raw MD5 digest, the same form in which the manifest MD5
            // values are compared.
            using (var stream = file.OpenRead())
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    return Convert.ToBase64String(md5.ComputeHash(stream));
        }
    }
}
