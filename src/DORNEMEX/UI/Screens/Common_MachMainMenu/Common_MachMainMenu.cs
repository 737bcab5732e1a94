/*
 * Builds and runs the main menu screen: a vertical menu of game modes, plus a news box that shows
 * one story at a time. mach_init registers the message names the handler sends, builds the menu
 * entries with enum-name payloads, and looks up the screen fader and news animators. It must run
 * before any transition or message. The handler reads the selected payload back as a string and
 * parses it into the return enum. m_news_is_shown records whether a story is up, so that leaving
 * the screen can slide the box away quickly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Common_MachMainMenu
{
	public class Common_MachMainMenu : DORNEMEX.UI.MachUI.AMachScreen 
	{
		[SerializeField]
		private ElementControllers.MachElementControllers.MachBasicVerticalMenuController m_main_menu;
        [SerializeField]
        GameObject m_news_box;
        [SerializeField]
        Animator m_news_box_animator;
        [SerializeField]
        Text m_news_title;
        [SerializeField]
        Text m_news_source;
        [SerializeField]
        Image m_news_image;

        private Elements.MUI_ScreenFader m_darkener;

        private DORNEMEXAnimator news_story_transition_on;
        private DORNEMEXAnimator news_story_transition_off;
        private DORNEMEXAnimator news_story_transition_off_fast;
        /// <summary>
        /// Set by show_news_item and cleared by hide_news_item; it is read only when the screen
        /// transitions off.
        /// </summary>
        private bool m_news_is_shown = false;

        // ------------------------------------------------------------------------------------------
        bool should_disable_split_screen()
		{
            return false;
        }

        bool is_store_enabled()
		{
            // A PC reports no store. Xbox One and PS4 each ask the newsfeed manager through their
            // own check, and any other platform reports the store as enabled.
            PlatformType type = PlatformProxy.platformFeatures.GetPlatformType();

			if ( type.isPC )
			{
				return false;
			}

			if ( type.platform == PlatformType.Platform.XBOXONE )
			{
				return NewsfeedManager.IsStoreEnabled();
			}
			else if ( type.platform == PlatformType.Platform.PS4 )
			{
				return NewsfeedManager.IsPS4StoreEnabled();
			}

            return true;
        }

		// ------------------------------------------------------------------------------------------
		private IEnumerator select_up( )
		{
			yield return m_main_menu.SelectUp();
		}

		private IEnumerator select_down( )
		{
			yield return m_main_menu.SelectDown();
		}

        private IEnumerator show_news_item(Common_MachMainMenuHandler.news_item item_to_display)
        {
            // The flag and the box contents are set before the on animation starts, so the box is
            // active with the new title, credit and picture as it animates in. The animation is
            // started but not waited on.
            m_news_is_shown = true;
            m_news_box.SetActive(true);
            // set the data on the box
            m_news_title.text = item_to_display.news_title;
            m_news_source.text = item_to_display.news_credit;
            m_news_image.sprite = item_to_display.news_pic;
                        
            m_anim_system.PlayDecoration(news_story_transition_on);
            yield break;
        }

        private IEnumerator hide_news_item( )
        {
            // Only the off animation plays; the box GameObject stays active and is reused by the
            // next show_news_item.
            m_news_is_shown = false;
            m_anim_system.PlayDecoration(news_story_transition_off);
            yield break;
        }

		private string get_selected_payload( )
		{
			return m_main_menu.GetSelectedPayload<string>();
		}

		private IEnumerator set_selection( string selection )
		{
            yield return m_main_menu.SetSelectedById( selection );
		}

		private UI.Elements.MachElements.MachBasicMenuDataElement make_data_element( string label, string payload )
		{
			return make_data_element(label, payload, true, true, true);
		}

		/// <summary>
		/// All three flags are false, so the entry is neither visible nor selectable, unlike the
		/// two-argument form, where all three are true.
		/// </summary>
		private UI.Elements.MachElements.MachBasicMenuDataElement make_disabled_data_element( string label, string payload )
		{
			return make_data_element(label, payload, false, false, false);
		}

		private UI.Elements.MachElements.MachBasicMenuDataElement make_data_element( string label, string payload, bool is_enabled, bool is_selectable, bool is_visible )
		{
			UI.Elements.MachElements.MachBasicMenuDataElement data = new UI.Elements.MachElements.MachBasicMenuDataElement( label, is_enabled, is_selectable, is_visible );

			// The handler parses this payload back into Common_MachMainMenuReturn.ReturnValue, so
			// it must be an exact enum member name.
			data.SetPayload<string>( payload );

			return data;
		}

		// ------------------------------------------------------------------------------------------
		protected override IEnumerator mach_transition_on()
		{
			// m_darkener is assigned only in mach_init, so the screen must be initialised before
			// it transitions on.
			m_darkener.PopFader("Career_Exit");
			yield return m_main_menu.TransitionOn();
		}

		protected override IEnumerator mach_transition_off()
		{
            // The fast off animation is started without waiting, so it runs alongside the menu's
            // own transition off.
            if ( m_news_is_shown )
            {
                m_anim_system.PlayDecoration(news_story_transition_off_fast);
            }
            yield return m_main_menu.TransitionOff();
		}

		// ------------------------------------------------------------------------------------------
		private void set_as_visible( string id )
		{
            m_main_menu.SetIsEnabledById( id, true );
			m_main_menu.SetIsSelectableById( id, true );
			m_main_menu.SetIsVisibleById( id, true );
		}

		private void set_as_hidden( string id )
		{
            m_main_menu.SetIsEnabledById( id, false );
			m_main_menu.SetIsSelectableById( id, false );
			m_main_menu.SetIsVisibleById( id, false );
		}

		// ------------------------------------------------------------------------------------------
		protected override void mach_init()
		{
			// These names must match the strings the handler passes to DoAction and GetValue.
			m_msg_handler_registry.RegisterAction( "SelectDown", select_down );
			m_msg_handler_registry.RegisterAction( "SelectUp", select_up );

			m_msg_handler_registry.RegisterRequest( "GetSelectedPayload", get_selected_payload );
			m_msg_handler_registry.RegisterAction<string>( "SetSelection", set_selection );

            m_msg_handler_registry.RegisterAction<Common_MachMainMenuHandler.news_item>("ShowNews", show_news_item);
            m_msg_handler_registry.RegisterAction("HideNews", hide_news_item);
            
            List<MachBasicMenuDataElement> data = new List<MachBasicMenuDataElement>();

            // QUICK RACE and SPLIT SCREEN are always built enabled; the E3 check below affects
            // only the entries after them.
            data.Add(make_data_element("QUICK RACE", Common_MachMainMenuReturn.ReturnValue.RACE.ToString()));
            data.Add(make_data_element("SPLIT SCREEN", Common_MachMainMenuReturn.ReturnValue.RACE_SPLITSCREEN.ToString()));
            Func<string, string, MachBasicMenuDataElement> make_item = make_data_element;

			// In an E3 build every entry from CHAMPIONSHIP to OPTIONS is built disabled and
			// hidden, which leaves only the two race entries usable.
			if ( Policy.IsE3Build() )
			{
				make_item = make_disabled_data_element;
			}

			
            data.Add(make_item("CHAMPIONSHIP", Common_MachMainMenuReturn.ReturnValue.CHAMPIONSHIP.ToString()));
            data.Add(make_item("CHALLENGES", Common_MachMainMenuReturn.ReturnValue.CHALLENGES.ToString()));
            data.Add(make_item("CAREER", Common_MachMainMenuReturn.ReturnValue.CAREER.ToString()));
            data.Add(make_item("MULTIPLAYER", Common_MachMainMenuReturn.ReturnValue.MULTIPLAYER.ToString()));
            data.Add(make_item("NEWS FEED", Common_MachMainMenuReturn.ReturnValue.NEWS_FEED.ToString()));
			data.Add(make_item("MY DRIVER", Common_MachMainMenuReturn.ReturnValue.MY_DRIVER.ToString()));
            // The STORE entry carries the DLC_PACKS payload, so its label and its enum name
            // differ.
            data.Add(make_item("STORE", Common_MachMainMenuReturn.ReturnValue.DLC_PACKS.ToString()));
            data.Add(make_item("OPTIONS", Common_MachMainMenuReturn.ReturnValue.OPTIONS.ToString()));
            
			
			

            // The first entry, QUICK RACE, starts selected; the handler may move the selection
            // during transition on.
            string start_id = data[0].GetId();

			m_main_menu.Initialize( data, start_id, m_anim_system );

            m_darkener = (BaseMonoSingleton<UI.Attach.UI_Attach, UI.Attach.UI_Attach>.Instance.GetScreenFaderAttachPoint()).GetComponent<UI.Elements.MUI_ScreenFader>();

            UI.UIWorld.UIW_UIWorld.ShowProfileBar();

            // All three news animators drive m_news_box_animator with different clips. The box
            // starts inactive and show_news_item activates it.
            news_story_transition_on = new DORNEMEXAnimator(m_news_box_animator, "NewsTopStories_TransitionOn", false );
            news_story_transition_off = new DORNEMEXAnimator(m_news_box_animator, "NewsTopStories_TransitionOff", false );
            news_story_transition_off_fast = new DORNEMEXAnimator(m_news_box_animator, "NewsTopStories_TransitionOffFast", false );
            m_news_box.SetActive(false);

			// some platforms don't have the store
			if ( !Policy.IsE3Build() )
			{
				if ( !this.is_store_enabled() )
				{
					// The id passed is the label text, the same strings the handler sends with
					// SetSelection. Renaming a label means changing those strings too.
					this.set_as_hidden("STORE");
				}
			}

			// some platforms don't have split screen
			if ( this.should_disable_split_screen() )
			{
				this.set_as_hidden("SPLIT SCREEN");
			}
		}
	}
}
