using DORNEMEX.Types;

namespace DORNEMEX.Utility.FileIO
{
	/// <summary>
	/// Empty singleton made at start-up before the memory card system; only its single instance
	/// exists.
	/// </summary>
	public class FileManager : Singleton<FileManager>
	{
	}
}
