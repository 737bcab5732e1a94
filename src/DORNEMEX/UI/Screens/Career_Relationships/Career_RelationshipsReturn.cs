/*
 * Exit result for the relationships screen; selection only ever holds NONE, so only the handler
 * action matters.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Career_Relationships
{
	public class Career_RelationshipsReturn : HandlerReturn
	{	
		public enum ReturnValue
		{
			NONE
		}

		public ReturnValue selection;

		public Career_RelationshipsReturn(HandlerAction action_to_exit)
			: base(action_to_exit)
		{
		}
	}
}
