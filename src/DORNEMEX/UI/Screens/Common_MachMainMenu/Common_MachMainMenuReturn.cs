/*
 * Result of the main menu: the exit action, the chosen entry and the index of the highlighted
 * story for ALT1 exits, otherwise -1. The enum member names double as the menu's payload strings.
 */
namespace DORNEMEX.UI.Screens.Common_MachMainMenu
{
	public class Common_MachMainMenuReturn :  HandlerReturn
	{
		public enum ReturnValue
		{
			NONE,
			RACE,
			RACE_SPLITSCREEN,
			CHAMPIONSHIP,
			CHALLENGES,
			CAREER,
			MULTIPLAYER,
			NEWS_FEED,
			OPTIONS,
			MY_DRIVER,
            DLC_PACKS
		}

		public Common_MachMainMenuReturn.ReturnValue selection;
        public int news_article_highlighted = -1;

		// --------------------------------------------------------------------------------------
		public Common_MachMainMenuReturn( HandlerAction action_to_exit ) : base( action_to_exit ) {}
	}
}
