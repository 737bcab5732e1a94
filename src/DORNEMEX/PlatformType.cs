/*
 * Wraps a platform value fixed at construction; isPC is true only for WINDOWS and STEAM.
 */
namespace DORNEMEX
{
	public class PlatformType
	{
		public enum Platform
		{
			WINDOWS,
			STEAM,
			XBOXONE,
			PS4,
		}


		public readonly Platform platform;


		public PlatformType( Platform p )
		{
			platform = p;
		}

		public bool isPC
		{
			get
			{
				return platform == Platform.WINDOWS || platform == Platform.STEAM ? true : false;
			}
		}
	}
}
