/*
 * The update manifest deserialized from the service JSON: the download root, the base path put
 * before each item name, an optional file launched after updating, and the file list.
 */
using System;
using System.Collections.Generic;

namespace MELVOLIN.Common.Update
{
    public class UpdateInformation
    {
        public string DownloadUrl { get; set; }
        public string BaseDirectory { get; set; }
        public string StartupFile { get; set; }
        public List<CloudStorageFile> Items { get; set; }

        public DateTime LastUpdated { get; set; }

        public bool IsUploading { get; set; }
    }
}
