/*
 * Describes one file listed in the downloaded update manifest: its relative name, its download
 * path, its Base64 MD5 hash, its size and its metadata.
 */
using System.Collections.Generic;

namespace MELVOLIN.Common.Update
{
    public class CloudStorageFile : ISyncFile
    {
        public IDictionary<string, string> Metadata { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string MD5 { get; set; }
        public long Length { get; set; }
    }
}
