/*
 * Displays the My Driver screen: a four-entry menu of customisation options beside the player's
 * race totals, name, hometown and car number image, with the custom car rotating in view.
 * mach_init registers the messages the handler sends, builds the menu and fills in the stats. The
 * handler sends StartOffscreen before transition on, so the panel and menu start hidden.
 * Transition on then applies the car's appearance and starts it rotating, plays the panel
 * animation and brings the menu in. Transition off runs in reverse and stops the car last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Common_MachMyDriver
{
	public class Common_MachMyDriver : DORNEMEX.UI.MachUI.AMachScreen 
	{
		[SerializeField]
		private ElementControllers.MachElementControllers.MachBasicVerticalMenuController m_vertical_menu;
        [SerializeField]
        private Elements.MachElements.MachVerticalMenuButtonVisualElement m_button_prefab;
        [SerializeField]
        private Transform m_button_attach_point;
        
        [ SerializeField ] private Text m_races_text;
        [ SerializeField ] private Text m_wins_text;
		[ SerializeField ] private Text m_top_tens_text;
		[ SerializeField ] private Image m_driver_number;
        [ SerializeField ] private Text m_driver_name;
        [ SerializeField ] private Text m_driver_hometown;

        const string ANIM_START_OFFSCREEN = "StartOffScreen";
        const string ANIM_TRANSITION_ON = "TransitionOn";
        const string ANIM_TRANSITION_OFF = "TransitionOff";

        const string PAINT_KIT_LABEL = "CUSTOM CAR";
        const string CHARACTER_CREATOR_LABEL = "CUSTOM DRIVER";
        const string PROFILE_PIC_LABEL = "PROFILE ICON";
        const string WIN_JINGLE_LABEL = "VICTORY ANTHEM";

        // ------------------------------------------------------------------------------------------
        [SerializeField]
        Animator m_anim;

		/// <summary>
		/// Plays the TransitionOff clip and waits for it, which leaves the panel off screen, then
		/// moves the menu off screen as well.
		/// </summary>
		private IEnumerator start_offscreen()
		{
			DORNEMEXAnimator mydriver_start_offscreen = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
			
            yield return m_anim_system.PlayTransition(mydriver_start_offscreen, false);

			m_vertical_menu.StartOffScreen();
		}

		private IEnumerator select_up( )
		{
			yield return m_vertical_menu.SelectUp();
		}

		private IEnumerator select_down( )
		{
			yield return m_vertical_menu.SelectDown();
		}

		private string get_selected_payload( )
		{
			return m_vertical_menu.GetSelectedPayload<string>();
		}

        /// <summary>
        /// Each call adds one button under the attach point, reset to zero local position and unit
        /// scale. The new object is neither returned nor stored.
        /// </summary>
        private void instantiate_vertical_button()
        {
            Elements.MachElements.MachVerticalMenuButtonVisualElement newButton = UnityEngine.Object.Instantiate( m_button_prefab );
            newButton.transform.SetParent(m_button_attach_point);
            newButton.transform.localPosition = Vector3.zero;
            newButton.transform.localScale = Vector3.one;
        }
		    
		/// <summary>
		/// Building an entry also instantiates its button, so the four entries built in mach_init
		/// produce four buttons.
		/// </summary>
		private UI.Elements.MachElements.MachBasicMenuDataElement make_data_element( string label, string payload )
        {
            instantiate_vertical_button();

			UI.Elements.MachElements.MachBasicMenuDataElement data = new UI.Elements.MachElements.MachBasicMenuDataElement( label );
			// The handler parses this payload back into Common_MachMyDriverReturn.ReturnValue, so
			// it must be a member name.
			data.SetPayload<string>( payload );
			return data;
		}

		// ------------------------------------------------------------------------------------------
		protected override IEnumerator mach_transition_on()
		{
			// The car takes the local custom appearance for the current league, and that is
			// applied and waited on before the car starts rotating.
			LeagueType cur_league = BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

			yield return UICar.SetCarAppearance(CarAppearanceId.GetLocalCustomAppearanceId(cur_league));
			UICar.StartRotatingImmediateAnim();

			yield return base.mach_transition_on();
			
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
			
            yield return m_anim_system.PlayTransition(transition_on, false);

			yield return m_vertical_menu.TransitionOn();
		}

		protected override IEnumerator mach_transition_off()
		{
			// The order mirrors transition on: base transition, panel animation and menu, then the
			// car stops.
			yield return base.mach_transition_off();
			
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
			
            yield return m_anim_system.PlayTransition(transition_off, false);

			yield return m_vertical_menu.TransitionOff();
			UICar.StopAnim();
		}

		// ------------------------------------------------------------------------------------------
		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterAction( "SelectDown", select_down );
			m_msg_handler_registry.RegisterAction( "SelectUp", select_up );

			m_msg_handler_registry.RegisterRequest( "GetSelectedPayload", get_selected_payload );

            m_msg_handler_registry.RegisterAction("StartOffscreen",  start_offscreen );
			

			List< UI.Elements.MachElements.MachBasicMenuDataElement > data = new List< UI.Elements.MachElements.MachBasicMenuDataElement >();

            data.Add(make_data_element(PAINT_KIT_LABEL, Common_MachMyDriverReturn.ReturnValue.PAINT_KIT.ToString()));
			data.Add( make_data_element( CHARACTER_CREATOR_LABEL, Common_MachMyDriverReturn.ReturnValue.CHARACTER_CREATOR.ToString() ) );
            data.Add(make_data_element( PROFILE_PIC_LABEL, Common_MachMyDriverReturn.ReturnValue.PROFILE_PIC.ToString()) );
            data.Add(make_data_element( WIN_JINGLE_LABEL, Common_MachMyDriverReturn.ReturnValue.WIN_JINGLE.ToString()));
			
            // The first entry, CUSTOM CAR, starts selected.
            string start_id = data[0].GetId();

			m_vertical_menu.Initialize( data, start_id, m_anim_system );

			// The totals are read once, when the screen initialises.
			m_wins_text.text = DORNEMEX.GameState.GSProxy.playerState.GetPlayerTotalWinsAcrossLeagues(0).ToString();
			m_races_text.text = DORNEMEX.GameState.GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues(0).ToString();
			m_top_tens_text.text = DORNEMEX.GameState.GSProxy.playerState.GetPlayerTotalTopTensAcrossLeagues(0).ToString();

			// A new persona supplies the name, hometown and number image. A null or empty hometown
			// hides its text object.
			CustomPlayerPersona persona = new CustomPlayerPersona();
			m_driver_name.text = persona.driverName;
            m_driver_hometown.text = persona.homeTown;
            bool showHomeTown = !String.IsNullOrEmpty(m_driver_hometown.text);
            m_driver_hometown.gameObject.SetActive( showHomeTown );

			m_driver_number.sprite = PersonaAssetWarehouse.GetCarNumberImage(persona);         
        }
	}
}
