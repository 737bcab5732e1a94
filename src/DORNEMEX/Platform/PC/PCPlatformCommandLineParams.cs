/*
 * Reports whether the exact, case-sensitive graphics-reset flag appears on the command line.
 */
using System;

namespace DORNEMEX.Platform.PC
{
	/// <brief> PC implementation of IPlatformCommandLineParams </summary>
	public class PCPlatformCommandLineParams : IPlatformCommandLineParams
	{
		#region IPlatformCommandLineParams (Methods)

		bool IPlatformCommandLineParams.ShouldResetGraphics()
		{
			var args = Environment.GetCommandLineArgs();

			// Starts at 1 because the first element is the executable's own name.
			for(int i = 1; i < args.Length; ++i)
			{
				if(args[i] == "-DORNEMEX-reset-graphics-settings")
				{
					return true;
				}
			}

			return false;
		}

		#endregion
	}
}
