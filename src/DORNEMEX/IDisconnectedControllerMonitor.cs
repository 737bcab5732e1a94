namespace DORNEMEX
{
	/// <summary>
	/// Lets callers set player count and ask which player's controller disconnected.
	/// </summary>
	public interface IDisconnectedControllerMonitor
	{
		void SetNumberPlayers(int num);

		int GetDisconnectedControllerPlayerIdx();
	}
}
