/*
 * Carries the home screen's result: the exit action, which of three choices was made, and a
 * drop-out flag.
 */
namespace DORNEMEX.UI.Screens.Multiplayer_Home
{
	public class Multiplayer_HomeReturn : HandlerReturn
	{
		public enum ReturnValue
		{
			BACK,
			DRIVER_SELECTION,
			LOBBY_SELECTION
		}

		public ReturnValue selection;
		public bool drop_out;

		public Multiplayer_HomeReturn (HandlerAction action_to_exit) : base(action_to_exit)
		{
		}
	}
}
