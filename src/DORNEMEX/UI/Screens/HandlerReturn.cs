namespace DORNEMEX.UI.Screens
{
	/// <summary>
	/// Base of every handler's return value; actionToExit is how the handler left (it picks the exit sound).
	/// </summary>
	public class HandlerReturn
	{
		public readonly HandlerAction actionToExit;

		public HandlerReturn(HandlerAction action_to_exit)
		{
			actionToExit = action_to_exit;
		}
	}
}
