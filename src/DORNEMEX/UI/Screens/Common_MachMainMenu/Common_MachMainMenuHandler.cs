/*
 * Runs the main menu's input loop and rotates news stories through the screen's news box.
 * mach_init turns the newsfeed manager's items into sprites and credit text before the base init
 * runs. mach_transition_on moves the menu to the requested start entry, then reports any pending
 * application error. mach_update advances the news timers and then checks input on each pass. The
 * chosen entry comes back as its payload string and is parsed into
 * Common_MachMainMenuReturn.ReturnValue. Sprites made for the stories are destroyed when the list
 * is rebuilt and after the screen transitions off.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Common_MachMainMenu
{
	public class Common_MachMainMenuHandler : DORNEMEX.UI.MachUI.AMachScreenHandler< Common_MachMainMenuReturn >
	{
        /// <summary>
        /// Display data for one story. news_credit stays null when the source item has neither
        /// attribution nor source text.
        /// </summary>
        public class news_item
        {
            public string news_title;
            public string news_credit;
            public Sprite news_pic;
        }

        /// <summary>
        /// Stays true from the moment a story is shown until the gap after it has elapsed, so ALT1
        /// still works while the box is animating out.
        /// </summary>
        private bool m_showing_news = false;

        /// <summary>
        /// Times in seconds, each reduced by Time.deltaTime once per news_update call. The first
        /// story appears after 4 s, each story shows for 10 s, and a 2 s gap follows before the
        /// next.
        /// </summary>
        private const float DELAY_BEFORE_NEWS_STARTS = 4.0f;
        private const float TIME_TO_DISPLAY_NEWS = 10.0f;
        private const float TIME_TO_WAIT_BETWEEN_NEWS = 2.0f;

        // the last bits of state for the news update
        float m_time_until_hide_news = -1;
        float m_time_until_show_news = -1;
        float m_time_until_news_starts = DELAY_BEFORE_NEWS_STARTS;
        /// <summary>
        /// Index of the next story to show, not the one on screen; it wraps to 0 after the last
        /// item.
        /// </summary>
        int m_cur_news_item = 0;

        List<news_item> m_our_news_items = new List<news_item>();
                
        /// <summary>
        /// Entry to preselect on transition on; NONE keeps the menu's first entry.
        /// </summary>
        Common_MachMainMenuReturn.ReturnValue m_start_selection;

        public Common_MachMainMenuHandler( Common_MachMainMenuReturn.ReturnValue start_selection = Common_MachMainMenuReturn.ReturnValue.NONE ) : base( ((System.Type)typeof( Common_MachMainMenu )).ToString(), HandlerAction.HA_PRESENT )
		{
			m_start_selection = start_selection;
		}
                
        void cleanup_news_images()
        {
            // Only the Sprite objects are destroyed, and each reference is set to null so that a
            // later call skips it.
            for ( int i = 0; i < m_our_news_items.Count; i++ )
            {
                if ( m_our_news_items[i].news_pic != null )
                {
                    GameObject.Destroy(m_our_news_items[i].news_pic);
                    m_our_news_items[i].news_pic = null;
                }
            }
        }

        void find_news_items()
        {
            // The list is rebuilt from scratch, and the old sprites are destroyed first so they do
            // not outlive the list.
            List<WebAPI.Responses.NewsItem> our_news = NewsfeedManager.Instance.Items();
            
            cleanup_news_images();
            m_our_news_items.Clear();
            
            for ( int i = 0; i < our_news.Count; i++ )
            {
                news_item nd = new news_item();
                nd.news_title = our_news[i].Title;
                
                bool has_attrib = our_news[i].TextAttribution.Length > 0;
                bool has_source = our_news[i].TextSource.Length > 0;
                
                // Credit examples: attribution A and source S give "By A | S", only A gives "By
                // A", only S gives "S", and neither leaves news_credit null.
                if ( has_attrib && has_source )
                {
                    nd.news_credit = "By " + our_news[i].TextAttribution + " | " + our_news[i].TextSource;
                }
                else if ( has_attrib )
                {
                    nd.news_credit = "By " + our_news[i].TextAttribution;
                }
                else if ( has_source )
                {
                    nd.news_credit = our_news[i].TextSource;
                }

                // 2x2 is only a starting size, because LoadImage resizes the texture to the
                // decoded image. The sprite then covers the whole texture with a centred pivot.
                Texture2D texture2d = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                texture2d.LoadImage( our_news[i].ImageData );
                nd.news_pic = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
                
                m_our_news_items.Add( nd );
            }            
        }

        IEnumerator news_update()
        {
            // Three phases: first the start delay counts down. Then, with no story up, the next
            // story is shown. With a story up, the display timer and then the gap timer count
            // down.
            if ( m_time_until_news_starts > 0.0f )
            {
                m_time_until_news_starts -= Time.deltaTime;
            }
            else
            {
                if ( !m_showing_news )
                {
                    // With no items nothing is shown and the timers stay where they are, so every
                    // later call returns here.
                    if ( m_our_news_items.Count <= 0 )
                    {
                        yield break;
                    }

                    // The story at the current index is shown and the index is then advanced. With
                    // 3 items the order is 0, 1, 2, 0, and after item 2 is shown m_cur_news_item
                    // is 0.
                    yield return m_screen.DoAction( "ShowNews", m_our_news_items[m_cur_news_item] );
                    m_showing_news = true;

                    m_cur_news_item++;
                    m_time_until_hide_news = TIME_TO_DISPLAY_NEWS;

                    if ( m_cur_news_item >= m_our_news_items.Count )
                    {
                        m_cur_news_item = 0;
                    }
                }
                else
                {
                    // When the display time runs out, the hide animation is sent and the gap timer
                    // starts. m_showing_news stays true until that gap also runs out.
                    if ( m_time_until_hide_news > 0.0f  )
                    {
                        m_time_until_hide_news -= Time.deltaTime;
                        if ( m_time_until_hide_news <= 0 )
                        {
                            m_time_until_hide_news = 0;
                            m_time_until_show_news = TIME_TO_WAIT_BETWEEN_NEWS;
                            yield return m_screen.DoAction( "HideNews" );
                        }
                    }
                    else if ( m_time_until_show_news > 0.0f  )
                    {
                        m_time_until_show_news -= Time.deltaTime;
                        if ( m_time_until_show_news <= 0 )
                        {
                            m_time_until_show_news = 0;
                            // Clearing the flag lets the next call show the following story.
                            m_showing_news = false;
                        }
                    }
                }
            }
        }

		// ------------------------------------------------------------------------------------------
		protected override void mach_init()
		{
            // Stories are read only here, so the list is not refreshed while the menu stays open.
            find_news_items();
			base.mach_init();
		}

		protected override IEnumerator mach_transition_on()
		{
			// Maps the requested start entry to its menu label; these labels must match the ones
			// Common_MachMainMenu builds. NONE, and any value not listed, leaves the default
			// selection.
			switch ( m_start_selection)
			{
				case Common_MachMainMenuReturn.ReturnValue.NONE:
					break;

				case Common_MachMainMenuReturn.ReturnValue.RACE:
					yield return m_screen.DoAction( "SetSelection", "QUICK RACE" );
					break;

				case Common_MachMainMenuReturn.ReturnValue.RACE_SPLITSCREEN:
					yield return m_screen.DoAction( "SetSelection", "SPLIT SCREEN" );
					break;

				case Common_MachMainMenuReturn.ReturnValue.CHAMPIONSHIP:
					yield return m_screen.DoAction( "SetSelection", "CHAMPIONSHIP" );
					break;

                case Common_MachMainMenuReturn.ReturnValue.CHALLENGES:
					yield return m_screen.DoAction( "SetSelection", "CHALLENGES" );
					break;

				case Common_MachMainMenuReturn.ReturnValue.CAREER:
					yield return m_screen.DoAction( "SetSelection", "CAREER" );
					break;

				case Common_MachMainMenuReturn.ReturnValue.MULTIPLAYER:
					yield return m_screen.DoAction( "SetSelection", "MULTIPLAYER" );
					break;

				case Common_MachMainMenuReturn.ReturnValue.NEWS_FEED:
					yield return m_screen.DoAction( "SetSelection", "NEWS FEED" );
					break;

				case Common_MachMainMenuReturn.ReturnValue.OPTIONS:
					yield return m_screen.DoAction( "SetSelection", "OPTIONS" );
					break;
				
				case Common_MachMainMenuReturn.ReturnValue.MY_DRIVER:
					yield return m_screen.DoAction( "SetSelection", "MY DRIVER" );
					break;
                
                case Common_MachMainMenuReturn.ReturnValue.DLC_PACKS:
					yield return m_screen.DoAction( "SetSelection", "STORE" );
					break;
			}

			// The error state is checked only after the base transition has run.
			yield return base.mach_transition_on();
            ApplicationState.ErrorState error = ApplicationState.GetErrorState();
                        
            bool handled = false;
            // NETWORK only shows a popup, and the menu carries on. NO_USER shows a popup and then
            // sends the application back to the title screen. The error is cleared only when one
            // of these two was handled; any other value is left in place.
            switch ( error )
			{
                case ApplicationState.ErrorState.NONE:
                    break;
				case ApplicationState.ErrorState.NETWORK:
					
                    UI.Screens.Popups.MachPopup.MachPopupHandler network_error = new UI.Screens.Popups.MachPopup.MachPopupHandler( HandlerAction.HA_ERROR, "NETWORK ERROR", "A network error occurred.", true );
                    yield return UI.MachUI.MachUIWindowManager.DoScreen( network_error );
                    handled = true;
					break;

				case ApplicationState.ErrorState.NO_USER:
					// Pop up a message and then revert to title screen
                    UI.Screens.Popups.MachPopup.MachPopupHandler user_error = new UI.Screens.Popups.MachPopup.MachPopupHandler( HandlerAction.HA_ERROR, "USER ERROR", "User not detected. Please log in.", true );
                    yield return UI.MachUI.MachUIWindowManager.DoScreen( user_error );
                    handled = true;
                    ApplicationState.ReturnToScreen( ApplicationState.ScreenState.TITLE );
					break;
                
			}

            if ( handled )
            {
                ApplicationState.ClearErrorState();
            }
        }

		protected override IEnumerator mach_transition_off()
		{
            yield return base.mach_transition_off();
            // Sprites are destroyed only after the base transition off has completed.
            cleanup_news_images();
        }
		
		protected override IEnumerator mach_update()
		{
            // Records the main menu as the current screen each time the update loop starts.
            ApplicationState.EnterScreen( ApplicationState.ScreenState.MAIN_MENU );

            bool should_exit = false;

			while ( !should_exit )
			{
                // News timers advance before input is checked, on every pass of the loop.
                yield return news_update();

				if ( this.m_input_state.ACCEPT_BTN )
				{
					// The payload is an enum member name; for the STORE entry it is DLC_PACKS.
					string payload = (string)m_screen.GetValue<string>( "GetSelectedPayload" );
					Common_MachMainMenuReturn return_value = new Common_MachMainMenuReturn( HandlerAction.HA_ACCEPT );

					EnumString<Common_MachMainMenuReturn.ReturnValue> selection = new EnumString<Common_MachMainMenuReturn.ReturnValue >( payload );
					return_value.selection = selection.enumVal;
                    return_value.news_article_highlighted = -1;
                    m_trans_off_waits_for_next_screen = false;
                    
                    bool exit_is_valid = true;
                    // When NEWS_FEED is chosen with no articles, a bonk and a popup play and the
                    // loop continues without exiting. The check uses the newsfeed manager's
                    // current items, not the list built in mach_init.
                    if ( return_value.selection == Common_MachMainMenuReturn.ReturnValue.NEWS_FEED )
                    {
                        List<WebAPI.Responses.NewsItem> our_news = NewsfeedManager.Instance.Items();                        
                        if ( our_news.Count <= 0 )
                        {
                            UISoundPlayer.Play( UISound.Bonk );
                        	UI.Screens.Popups.MachPopup.MachPopupHandler popupHandler = new UI.Screens.Popups.MachPopup.MachPopupHandler( HandlerAction.HA_ACCEPT, "NEWS", "No articles currently available", "Accept", true );
							yield return UI.MachUI.MachUIWindowManager.DoScreen( popupHandler );
                            exit_is_valid = false;
                        }
                    }
                    
                    if ( exit_is_valid )
                    {
						SetReturnValue( return_value );
						should_exit = true;	
                    }
				}
				else if ( this.m_input_state.CANCEL_BTN )
				{
					Common_MachMainMenuReturn return_value = new Common_MachMainMenuReturn( HandlerAction.HA_BACK );
					SetReturnValue( return_value );
					should_exit = true;
				}
                else if ( this.m_input_state.ALT1_BTN )
                {
                    // Exits to the news feed, focused on the story in the box, but only while a
                    // story is showing and items exist.
                    if ( m_our_news_items.Count > 0 && m_showing_news )
                    {
                        Common_MachMainMenuReturn return_value = new Common_MachMainMenuReturn( HandlerAction.HA_OPTION );
                        return_value.selection = Common_MachMainMenuReturn.ReturnValue.NEWS_FEED;
                        // m_cur_news_item already points past the shown story, so one is
                        // subtracted. With 3 items, a value of 0 means item 2 was shown, hence the
                        // wrap to Count - 1.
                        int highlighted_news_item = m_cur_news_item - 1;
                        if ( highlighted_news_item < 0 )
                        {
                            highlighted_news_item = m_our_news_items.Count - 1;
                        }
                        return_value.news_article_highlighted = highlighted_news_item;
						SetReturnValue( return_value );
						should_exit = true;
                    }
                }
                else if ( this.m_input_state.UP )
				{
					yield return m_screen.DoAction( "SelectUp" );
				}
				else if ( this.m_input_state.DOWN )
				{
					yield return m_screen.DoAction( "SelectDown" );
				}
			}
		}

		// ------------------------------------------------------------------------------------------
		public override Common_MachMainMenuReturn GetExitValue()
		{
			// Carries HA_EXIT with the default selection NONE and no highlighted story.
			return new Common_MachMainMenuReturn( HandlerAction.HA_EXIT );
		}
	}
}
