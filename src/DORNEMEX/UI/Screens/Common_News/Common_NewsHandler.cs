/*
 * Runs the news screen: presents Common_News, optionally forces a highlighted story before the
 * screen's own transition on, then loops reading input. The scroll buttons scroll the body text,
 * up and down move the menu selection and then redisplay the story for the selected payload, and
 * cancel returns HA_BACK. With no news items it returns HA_UNPRESENT before entering the loop. All
 * screen work goes through the named messages that Common_News registers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;



namespace DORNEMEX.UI.Screens.Common_News
{
	public class Common_NewsReturn : HandlerReturn
	{
		public enum STATE
		{
			NONE,
		}

		public STATE next_state;

		public Common_NewsReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}

	public class Common_NewsHandler : AMachScreenHandler<Common_NewsReturn>
	{
		/// <summary>
		/// A negative value means no story is forced as highlighted.
		/// </summary>
		private int m_force_highlight_idx;

		//---------------------------------------------------------------------
		public Common_NewsHandler(int highlight_news_idx) : base(typeof(Common_News).ToString(), HandlerAction.HA_PRESENT)
		{
			m_force_highlight_idx = highlight_news_idx;
		}

		//---------------------------------------------------------------------
		protected override IEnumerator mach_transition_on()
		{
			if (m_force_highlight_idx >= 0)
			{
				yield return m_screen.DoAction<int>("SetSelectedNews", m_force_highlight_idx);
			}
			yield return base.mach_transition_on();
		}

		//---------------------------------------------------------------------
		override protected IEnumerator mach_update()
		{
			bool should_exit = false;

			IPlayerControls pc = InputSys.Global().GetPlayerControls(0);
			List<WebAPI.Responses.NewsItem> our_news = NewsfeedManager.Instance.Items();

			//do we have any news?
			if (our_news.Count <= 0)
			{
				// Leaves at once, because the menu on the screen was never initialized without
				// news.
				SetReturnValue(new Common_NewsReturn(HandlerAction.HA_UNPRESENT));
				should_exit = true;
			}

			while (!should_exit)
			{
				// Passed by ref to update_yield for this pass's actions, so the extra frame yield
				// below is skipped when it is true.
				bool did_yield = false;

				//test scrolling the news
				if (pc.ButtonDown(GameDigitalControlType.UI_SCROLL_DOWN) == true)
				{
					yield return update_yield(m_screen.DoAction("ScrollNewsDown"), ref did_yield);
				}
				else if (pc.ButtonDown(GameDigitalControlType.UI_SCROLL_UP) == true)
				{
					yield return update_yield(m_screen.DoAction("ScrollNewsUp"), ref did_yield);
				}

				//handle inputs
				if (m_input_state.CANCEL_BTN)
				{
					SetReturnValue(new Common_NewsReturn(HandlerAction.HA_BACK));
					should_exit = true;
				}
				else if(m_input_state.UP)
				{
					yield return update_yield(m_screen.DoAction("SelectUp"), ref did_yield);
					// Re-reads the selection after the move so the story pane follows the menu.
					display_news();
				}
				else if(m_input_state.DOWN)
				{
					yield return update_yield(m_screen.DoAction("SelectDown"), ref did_yield);
					display_news();
				}

				//yield for the dead frame if it doesn't handle it
				if(did_yield == false)
				{
					// Waits one frame when no action yielded, so the loop cannot spin within a
					// single frame.
					yield return null;
				}
			}
		}

		//---------------------------------------------------------------------
		override public Common_NewsReturn GetExitValue()
		{
			return new Common_NewsReturn(HandlerAction.HA_EXIT);
		}

		//---------------------------------------------------------------------
		private void display_news()
		{
			// The payload is -1 when there is no news, and SetNewsData then leaves the widgets as
			// they are.
			int payload = m_screen.GetValue<int>("GetSelectedPayload");
			m_screen.DoImmediateAction("SetNewsData",payload);
		}
	}
}
