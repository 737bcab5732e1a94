/*
 * Title handler return carrying the exit action and a please_quit flag.
 */
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_MachTitle
{
	public class Common_MachTitleReturn : HandlerReturn
	{
		public bool please_quit;

		public Common_MachTitleReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}

}
