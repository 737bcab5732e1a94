/*
 * Builds a news screen from the items returned by NewsfeedManager. On init it registers named
 * message handlers, creates one article button per visible menu row, then turns each news item
 * into a sprite-backed story plus a menu row whose payload is the item's index. The handler's
 * messages move the vertical menu selection, scroll the body text, or copy the story at an index
 * into the image, title, info and body widgets. The m_has_news flag, set in update_news, gates the
 * selection, payload and transition calls into the vertical menu, which is only initialized when
 * at least one item exists. Story sprites are destroyed after the transition off and before each
 * refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Input;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Common_News
{
	public class Common_News : AMachScreen 
	{
		[SerializeField] private MachNewsVerticalMenuController m_vertical_menu = null;
		[SerializeField] private Mach_ArticleBox m_button_prefab = null;
		/// <summary>
		/// Parent for the article buttons created in instantiate_vertical_button.
		/// </summary>
		[SerializeField] private Transform m_button_attach_point = null;
		[SerializeField] private Image m_cur_news_image = null;
		[SerializeField] private Text m_cur_news_title = null;
		[SerializeField] private Text m_cur_news_info = null;
		[SerializeField] private Text m_cur_news_body = null;
		[SerializeField] private Elements.MachTextScroller m_news_scroller = null;

		[SerializeField] private Animator m_screen_animator = null;

		/// <summary>
		/// Both animators are created at the end of mach_init, after update_news, and are played by
		/// the transition methods.
		/// </summary>
		private DORNEMEXAnimator news_screen_transition_on;
		private DORNEMEXAnimator news_screen_transition_off;

		///////////////////////////////////////////////////////////////////////
		//data
		public class NEWS_STORY
		{
			public Sprite news_image;
			public string news_title;
			public string news_info;
			public string news_body;
		}
		/// <summary>
		/// Menu rows: one per story, then blank padding rows. Each story row's payload indexes
		/// m_news_stories.
		/// </summary>
		List<MachNewsMenuDataElement> m_news_menu_data_list = new List<MachNewsMenuDataElement>();
		/// <summary>
		/// One button per visible menu row, created once in mach_init; update_news clears the other
		/// lists but not this one, so the buttons are reused.
		/// </summary>
		List<Mach_ArticleBox> m_news_menu_display_list = new List<Mach_ArticleBox>();
		List<NEWS_STORY> m_news_stories = new List<NEWS_STORY>();
		bool m_has_news = false;

		/// <summary>
		/// An out-of-range index, such as the -1 from a blank row or from having no news, leaves
		/// the widgets unchanged, but the text scroller is still reset to its start.
		/// </summary>
		private void set_news_data(int news_idx)
		{
			if ((news_idx >= 0) && (news_idx < m_news_stories.Count))
			{
				m_cur_news_image.sprite = m_news_stories[news_idx].news_image;
				m_cur_news_title.text = m_news_stories[news_idx].news_title;
				m_cur_news_info.text = m_news_stories[news_idx].news_info;
				m_cur_news_body.text = m_news_stories[news_idx].news_body;
			}
			m_news_scroller.ResetPos();
		}

		///////////////////////////////////////////////////////////////////////
		//messages

		private IEnumerator select_news_item(int news_idx)
		{
			set_news_data(news_idx);
			if(m_has_news)
			{
				// Menu ids are the payload index as a string, matching the id given in
				// make_data_element.
				yield return m_vertical_menu.SetSelectedById(news_idx.ToString());
			}
		}

		private IEnumerator select_up()
		{
			if(m_has_news)
			{
				yield return m_vertical_menu.SelectUp();
			}
		}

		private IEnumerator select_down()
		{
			if(m_has_news)
			{
				yield return m_vertical_menu.SelectDown();
			}
		}

		private IEnumerator scroll_news_down()
		{
			m_news_scroller.ScrollDown();
			yield break;
		}

		private IEnumerator scroll_news_up()
		{
			m_news_scroller.ScrollUp();
			yield break;
		}

		/// <summary>
		/// Returns -1 when there is no news, which set_news_data ignores apart from resetting the
		/// scroller.
		/// </summary>
		private int get_selected_payload()
		{
			if (m_has_news)
			{
				return m_vertical_menu.GetSelectedPayload<int>();
			}
			return -1;
		}

		///////////////////////////////////////////////////////////////////////
		//transitions
		private Mach_ArticleBox instantiate_vertical_button()
		{
			var newElement = UnityEngine.Object.Instantiate<Mach_ArticleBox>(m_button_prefab);
			newElement.transform.SetParent(m_button_attach_point);
			newElement.transform.localPosition = Vector3.zero;
			newElement.transform.localScale = Vector3.one;
			return newElement;
		}

		private MachNewsMenuDataElement make_data_element(string title, Sprite news_pic, int payload)
		{
			// The id is the payload's string form, so SetSelectedById(index.ToString()) can find
			// this row.
			MachNewsMenuDataElement output = new MachNewsMenuDataElement(payload.ToString(), title, news_pic, true, true, true);
			output.SetPayload(payload);
			return output;
		}

		private MachNewsMenuDataElement make_blank_data_element()
		{
			// Padding row with an empty id and title and payload -1, so selecting it does not
			// change the displayed story.
			MachNewsMenuDataElement output = new MachNewsMenuDataElement(string.Empty, string.Empty, null, false, false, true);
			output.SetPayload(-1);
			return output;
		}

		protected override IEnumerator mach_transition_on()
		{
			// Redisplays the currently selected story each time the screen comes on.
			set_news_data(get_selected_payload());
			m_anim_system.PlayDecoration(news_screen_transition_on);
			if (m_has_news == true)
			{
				yield return m_vertical_menu.TransitionOn();
			}
		}

		protected override IEnumerator mach_transition_off()
		{
			m_anim_system.PlayDecoration(news_screen_transition_off);
			if (m_has_news == true)
			{
				yield return m_vertical_menu.TransitionOff();
			}
			cleanup_news_images();
		}

		private void cleanup_news_images()
		{
			for (int i = 0; i < m_news_stories.Count; ++i)
			{
				if (m_news_stories[i].news_image != null)
				{
					Destroy(m_news_stories[i].news_image);
					m_news_stories[i].news_image = null;
				}
			}
		}

		private void update_news()
		{
			List<WebAPI.Responses.NewsItem> our_news = NewsfeedManager.Instance.Items();

			//clear out the old
			cleanup_news_images();
			m_news_menu_data_list.Clear();
			m_news_stories.Clear();

			//add the new
			for (int i = 0; i < our_news.Count; ++i)
			{
				// The 2x2 size is only a placeholder, because LoadImage resizes the texture to the
				// decoded image.
				Texture2D img = new Texture2D(2, 2, TextureFormat.RGBA32, false);
				img.LoadImage(our_news[i].ImageData);
				// The rect covers the whole decoded texture and the pivot is centred.
				Sprite spr = Sprite.Create(img, new Rect(0f, 0f, img.width, img.height), new Vector2(0.5f, 0.5f));

				NEWS_STORY entry = new NEWS_STORY();
				entry.news_image = spr;
				entry.news_title = our_news[i].Title;
				// Info line examples: attribution X and source Y gives "By X | Y"; attribution
				// only gives "By X"; source only gives "Y". With neither, news_info stays null.
				bool has_attrib = (our_news[i].TextAttribution.Length > 0);
				bool has_source = (our_news[i].TextSource.Length > 0);
				if (has_attrib == true && has_source == true)
				{
					entry.news_info = "By " + our_news[i].TextAttribution + " | " + our_news[i].TextSource;
				}
				else if (has_attrib == true)
				{
					entry.news_info = "By " + our_news[i].TextAttribution;
				}
				else if (has_source == true)
				{
					entry.news_info = our_news[i].TextSource;
				}
				entry.news_body = our_news[i].Text;

				m_news_stories.Add(entry);
				// The payload i matches this story's position in m_news_stories, because both
				// lists grow together in this loop.
				m_news_menu_data_list.Add(make_data_element(our_news[i].Title, spr, i));
			}

			//fill in any blanks needed
			if (m_news_menu_data_list.Count < m_vertical_menu.GetVisibleListSize())
			{
				// Pads the menu to fill every visible row; for example, 5 visible rows and 3
				// stories add 2 blank rows.
				int blanks_needed = m_vertical_menu.GetVisibleListSize() - m_news_menu_data_list.Count;
				for (int i = 0; i < blanks_needed; ++i)
				{
					m_news_menu_data_list.Add(make_blank_data_element());
				}
			}

			//all done
			string starting_id = "0";
			// With no stories, the range check in set_news_data fails and only the scroller is
			// reset.
			set_news_data(0);
			if (our_news.Count > 0)
			{
				// The menu is initialized only when news exists, and it receives the prebuilt
				// display buttons and a start on story "0".
				m_vertical_menu.Initialize(m_news_menu_data_list, m_news_menu_display_list, starting_id, m_anim_system);
				m_has_news = true;
			}
			else
			{
				m_has_news = false;
			}
			m_news_scroller.Initialize(m_anim_system);
		}

		protected override void mach_init()
		{
			//add the messages to the registry
			m_has_news = false;
			m_msg_handler_registry.RegisterAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterImmediateAction<int>("SetNewsData", set_news_data);
			m_msg_handler_registry.RegisterRequest<int>("GetSelectedPayload", get_selected_payload);
			m_msg_handler_registry.RegisterAction("ScrollNewsDown", scroll_news_down);
			m_msg_handler_registry.RegisterAction("ScrollNewsUp", scroll_news_up);
			m_msg_handler_registry.RegisterAction<int>("SetSelectedNews", select_news_item);

			//create visible entries
			for (int i = 0; i < m_vertical_menu.GetVisibleListSize(); ++i)
			{
				// The buttons must exist before update_news, because the vertical menu's
				// Initialize takes this list.
				m_news_menu_display_list.Add(instantiate_vertical_button());
			}

			//find our news
			update_news();

			// Create Animators for the animations
			news_screen_transition_on = new DORNEMEXAnimator(m_screen_animator, "MachNews_TransitionOn", false);
			news_screen_transition_off = new DORNEMEXAnimator(m_screen_animator, "MachNews_TransitionOff", false);
		}
	}
}
