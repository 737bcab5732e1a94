/*
 * Result of the My Driver screen: the exit action and the chosen entry. Its menu offers only
 * PAINT_KIT, CHARACTER_CREATOR, PROFILE_PIC and WIN_JINGLE.
 */
namespace DORNEMEX.UI.Screens.Common_MachMyDriver
{
	public class Common_MachMyDriverReturn :  HandlerReturn
	{
		public enum ReturnValue
		{
			NONE,
			NAME,
			HOMETOWN,						
			PAINT_KIT,
			CHARACTER_CREATOR,
			PROFILE_PIC,
			WIN_JINGLE
		}

		public Common_MachMyDriverReturn.ReturnValue selection;

		// --------------------------------------------------------------------------------------
		public Common_MachMyDriverReturn( HandlerAction action_to_exit ) : base( action_to_exit ) {}
	}
}
