/*
 * Pairs a local file with its manifest entry and decides whether the file is skipped, downloaded
 * or deleted. Initialize must run after both sides are assigned, because until then SyncType keeps
 * its default value, Skip.
 */
using System.Text;

namespace MELVOLIN.Common.Update
{
    public class StorageSyncItem
    {
        public enum StorageSyncType
        {
            Skip,
            Delete,
            Download
        }

        public LocalFile LocalFile { get; set; }
        public CloudStorageFile CloudFile { get; set; }
        public StorageSyncType SyncType { get; private set; }

        public void Initialize()
        {
            // Lengths are compared first so that the local hash, which reads the whole file, is
            // computed only when the sizes match.
            if (LocalFile != null && CloudFile != null)
            {
                if (LocalFile.Length == CloudFile.Length && CloudFile.MD5 == LocalFile.MD5)
                {
                    SyncType = StorageSyncType.Skip;
                    return;
                }
                SyncType = StorageSyncType.Download;
            }
            else if (LocalFile != null && CloudFile == null)
            {
                SyncType = StorageSyncType.Delete;
            }
            else
            {
                // Reached when only the manifest has the file, or when neither side is set.
                SyncType = StorageSyncType.Download;
            }

        }

        public override string ToString()
        {
            // Shows sizes and hashes when both sides exist; otherwise it shows the name of
            // whichever side is set.
            if (LocalFile != null && CloudFile != null)
            {
                var builder = new StringBuilder();
                builder.AppendFormat("{0} - LOCAL[{1}] : {2}\t\tCLOUD[{3}] : {4}", SyncType, LocalFile.Length, LocalFile.MD5, CloudFile.Length, CloudFile.MD5);
                return builder.ToString();
            }
            else if (LocalFile != null)
            {
                return "[" + SyncType + "]" + LocalFile.FileName;
            }
            else if (CloudFile != null)
            {
                return "[" + SyncType + "]" + CloudFile.FileName;
            }
            return SyncType.ToString();
        }
    }
}
