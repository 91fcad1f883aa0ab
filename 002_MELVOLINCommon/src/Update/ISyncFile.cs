/*
 * Describes a file to be synced by its name, MD5 value and length.
 */
namespace MELVOLIN.Common.Update
{
	public interface ISyncFile
	{
		string FileName { get; }
		string MD5 { get; }
		long Length { get; }
	}
}
