using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_MachCreateLobby
{
	/// <summary>
	/// Result of the create-lobby popup: accept is set, with the chosen session parameters, only
	/// when the host confirmed.
	/// </summary>
	public class Multiplayer_MachCreateLobbyReturn : HandlerReturn
	{
		public bool accept;
		public NGMSessionCreateParams lobbyParams;

		public Multiplayer_MachCreateLobbyReturn(HandlerAction action_to_exit) : base(action_to_exit)
		{
		}
	}
}
