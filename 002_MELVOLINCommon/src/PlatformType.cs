/*
 * Names the three operating system families the software supports.
 */
namespace MELVOLIN.Common
{
	/// <summary>
	/// PlatformType
	/// software support systems.
	/// </summary>
	public enum PlatformType
	{
		Windows,
		Linux,
		Mac
	}
}
