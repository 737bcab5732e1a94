/*
 * Runs the driver customisation flow as a coroutine state machine. Each state shows one screen,
 * waits for it to close, and picks the next state from that screen's return value. The league and
 * car make chosen in earlier states are kept in locals and passed to the paint kit screens, so
 * league selection must come before make selection, and make selection before the paint kit. The
 * loop yields a frame on every pass, and after exit it waits for the character manager to clean
 * up.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.Types;
using DORNEMEX.CarManager;
using DORNEMEX.GameState;

#region Special Namespace Usages
using Common_MachMyDriver = DORNEMEX.UI.Screens.Common_MachMyDriver;
using Common_MachLeagueSelection = DORNEMEX.UI.Screens.Common_MachLeagueSelection;
using Common_PaintKitMakeSelect = DORNEMEX.UI.Screens.Common_PaintKitMakeSelect;
using Common_PaintKit = DORNEMEX.UI.Screens.Common_PaintKit;
using Common_CharacterCreator = DORNEMEX.UI.Screens.Common_CharacterCreator;
#endregion

namespace DORNEMEX.UI
{

public class MyDriverRunner : AModeRunner
{
	/// <summary>
	/// MY_DRIVER_MENU is the hub: every other state leads back to it, either directly or by backing
	/// out step by step.
	/// </summary>
	enum STATE
	{
		MY_DRIVER_MENU,				// Trying to start a race.
		SELECT_LEAGUE,				// If the driver can pick their league, then...
		PAINT_KIT_MAKE_SELECT,		// and the has a driver, then make
		PAINT_KIT,					// Edit the paint kit.
		CHARACTER_CREATOR,			// Do the character creator
		PROFILE_PIC,				// Do the profile pic picker
		WIN_JINGLE,					// Do the win jingle picker

		EXIT,						// Exit
	}

	public override IEnumerator Run()
	{
		// Lives for the whole run; its CleanUp is awaited only after the loop exits.
		var character_manager = new DORNEMEX.CharacterManager.CharacterManager();
		STATE state = STATE.MY_DRIVER_MENU;

		      // These defaults hold until SELECT_LEAGUE and PAINT_KIT_MAKE_SELECT overwrite them.
		      // They persist across passes, so backing out of make select keeps the league that
		      // was last picked.
		      LeagueType m_league    = LeagueType.CUP;
		DORNEMEX.CarManager.CarModel m_car_model = DORNEMEX.CarManager.CarModel.FORD;

		while ( state != STATE.EXIT )
		{
			switch( state )
			{
				case STATE.MY_DRIVER_MENU:
				{
					// EXIT is set before the screen runs, so any return value that no case handles
					// ends the mode. The default case panics but leaves this EXIT in place.
					state = STATE.EXIT;
					var handler = new Common_MachMyDriver.Common_MachMyDriverHandler();
					yield return MachUI.MachUIWindowManager.DoScreen(handler);
					Common_MachMyDriver.Common_MachMyDriverReturn retval = handler.GetReturnValue();

					switch( retval.selection )
					{
						// NAME and HOMETOWN loop straight back to this menu without opening
						// another screen.
						case Common_MachMyDriver.Common_MachMyDriverReturn.ReturnValue.NAME:
							state = STATE.MY_DRIVER_MENU;
							break;
						case Common_MachMyDriver.Common_MachMyDriverReturn.ReturnValue.HOMETOWN:
							state = STATE.MY_DRIVER_MENU;
							break;
						case Common_MachMyDriver.Common_MachMyDriverReturn.ReturnValue.PAINT_KIT:
							state = STATE.SELECT_LEAGUE;
							break;
						case Common_MachMyDriver.Common_MachMyDriverReturn.ReturnValue.CHARACTER_CREATOR:
							state = STATE.CHARACTER_CREATOR;
							break;
						case Common_MachMyDriver.Common_MachMyDriverReturn.ReturnValue.PROFILE_PIC:
							state = STATE.PROFILE_PIC;
							break;
						case Common_MachMyDriver.Common_MachMyDriverReturn.ReturnValue.WIN_JINGLE:
							state = STATE.WIN_JINGLE;
							break;
						case Common_MachMyDriver.Common_MachMyDriverReturn.ReturnValue.NONE:
							state = STATE.EXIT;
							break;
						default:
							DORNEMEXDebug.Panic("MyDriverRunner - Options menu unknown return value.");
							break;
					}
				}
				break;

				case STATE.SELECT_LEAGUE:
				{
					var handler = new Common_MachLeagueSelection.Common_MachLeagueSelectionHandler();
					yield return MachUI.MachUIWindowManager.DoScreen(handler);

					// Only the three league values move forward and NONE backs out. Any other
					// value leaves state unchanged, so league selection shows again.
					switch ( handler.GetReturnValue().selection )
					{
						case Common_MachLeagueSelection.Common_MachLeagueSelectionReturnValue.NONE:
							state = STATE.MY_DRIVER_MENU;
							break;

						case Common_MachLeagueSelection.Common_MachLeagueSelectionReturnValue.CUP:
						case Common_MachLeagueSelection.Common_MachLeagueSelectionReturnValue.XFINITY:
						case Common_MachLeagueSelection.Common_MachLeagueSelectionReturnValue.TRUCK:
							m_league = handler.GetReturnValue().GetLeague();
							state = STATE.PAINT_KIT_MAKE_SELECT;
							break;
					}
				}
				break;

				case STATE.PAINT_KIT_MAKE_SELECT:
				{
					// The screen is seeded with the car model of the player's paint kit for
					// m_league, which is why a league must be chosen first.
					var handler = new Common_PaintKitMakeSelect.Common_PaintKitMakeSelectHandler(GSProxy.playerState.GetPaintKitDefinition(m_league).model);
					yield return MachUI.MachUIWindowManager.DoScreen(handler);

					switch ( handler.GetReturnValue().selection )
					{
						case Common_PaintKitMakeSelect.Common_PaintKitMakeSelectReturnValue.NONE:
							state = STATE.SELECT_LEAGUE;
							break;

						case Common_PaintKitMakeSelect.Common_PaintKitMakeSelectReturnValue.FORD:
						case Common_PaintKitMakeSelect.Common_PaintKitMakeSelectReturnValue.CHEVY:
						case Common_PaintKitMakeSelect.Common_PaintKitMakeSelectReturnValue.TOYOTA:
							m_car_model = handler.GetReturnValue().GetMake();
							state = STATE.PAINT_KIT;
							break;
					}
				}
				break;

				case STATE.PAINT_KIT:
				{
					var handler = new Common_PaintKit.Common_PaintKitHandler(m_league, m_car_model);
					yield return MachUI.MachUIWindowManager.DoScreen(handler);

					// After editing, the flow returns to make select so another make can be
					// painted. Choosing NONE there backs out to league selection.
					state = STATE.PAINT_KIT_MAKE_SELECT;
				}
				break;
				case STATE.CHARACTER_CREATOR:
				{
					var handler = new Common_CharacterCreator.Common_CharacterCreatorHandler();
					yield return MachUI.MachUIWindowManager.DoScreen(handler);
				}
				state = STATE.MY_DRIVER_MENU;
				break;

				case STATE.PROFILE_PIC:
				{	
					MachUI.IMachScreenHandler chooseDriverHandler = new UI.Screens.Common_MachChooseDriverIcon.Options_MachChooseDriverIconHandler();
					yield return MachUI.MachUIWindowManager.DoScreen(chooseDriverHandler);
				
					// The profile bar is refreshed once the icon screen closes.
					UI.UIWorld.UIW_UIWorld.UpdateProfileBar();
				}
				state = STATE.MY_DRIVER_MENU;
				break;

				case STATE.WIN_JINGLE:
				{	
					MachUI.IMachScreenHandler winJingleHandler = new UI.Screens.Common_MachWinJingle.Common_MachWinJingleHandler();
					yield return MachUI.MachUIWindowManager.DoScreen(winJingleHandler);
				}
				state = STATE.MY_DRIVER_MENU;
				break;
			}

			// Yields one frame between state changes, including the final pass before exit.
			yield return null;
		}

		yield return character_manager.CleanUp();
		character_manager = null;
	}
}

}
