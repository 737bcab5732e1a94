/*
 * Drives one row of a contract list that shows one of two views, chosen per data item by GetBool:
 * a progress view with up to four labeled counters, or a hot-seat view with a single text. SetData
 * copies titles and counters from the IMachMenuButtonDisplayable and shows or hides each counter
 * depending on whether its label is null. It then picks an animator state from the enabled flag
 * and the remembered selection flag. The owning list's selection callbacks switch between the
 * highlighted state and the normal or disabled state, and Anim_UpdateGoals later animates the
 * shown counters to new values one after another.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class IncentiveContractButton : MonoBehaviour,  IMachListable<IMachMenuButtonDisplayable>
	{
		[SerializeField]
		private Text		m_top_title;
		[SerializeField]
		private Text		m_race_title;
		[SerializeField]
		private Text		m_payout_text;
		[SerializeField]
		private OrderedImageDisplay m_race_count;
		[SerializeField]
		private OrderedImageDisplay m_goal_1_tasks;
		[SerializeField]
		private OrderedImageDisplay m_goal_2_tasks;
		[SerializeField]
		private OrderedImageDisplay m_goal_3_tasks;
		[SerializeField]
		private GameObject m_incentive_display;
		[SerializeField]
		private GameObject m_hot_seat_display;
		[SerializeField]
		private Text m_hot_seat_text;
		[SerializeField]
		private Animator    m_button_animator;
		
		//button stuffs
		private bool m_is_selected;
		/// <summary>
		/// Data from the last SetData call; the interface methods read it without a null check, so
		/// SetData must run before any of them.
		/// </summary>
		private IMachMenuButtonDisplayable m_data;
		/// <summary>
		/// Animator state hashes are computed once per instance, so Play receives an int instead of
		/// hashing the state name on every call.
		/// </summary>
		private int normal_anim 	 = Animator.StringToHash("Button_Normal");
		private int highlighted_anim = Animator.StringToHash("Button_Highlighted");
		private int disabled_anim    = Animator.StringToHash("Button_Disabled");
		/// <summary>
		/// True when the item shows the progress view and false for the hot-seat view; set from
		/// GetBool on each SetData.
		/// </summary>
		private bool m_is_normal = true;


		//setters
		private void set_state_to_regular()
		{
			m_button_animator.Play(normal_anim);
		}
		
		private void set_state_to_disabled()
		{
			m_button_animator.Play(disabled_anim);
		}
		
		private void set_state_to_selected()
		{
			m_button_animator.Play(highlighted_anim);
			m_is_selected = true;
		}

		/// <summary>
		/// Falls back to disabled rather than normal when the data reports not enabled, so a
		/// deselected disabled row keeps its disabled look.
		/// </summary>
		private void set_state_to_deselected()
		{
			if (!m_data.IsEnabled())
			{
				set_state_to_disabled();
			}
			else
			{
				set_state_to_regular();
			}

			m_is_selected = false;
		}
		
		//IMachList Overrides
		public void SetData(IMachMenuButtonDisplayable data)
		{
			m_data = data;
			m_race_title.text = m_data.GetTitle();
			m_payout_text.text = m_data.GetSubHeading();
			// A null fifth label keeps the fixed "REQUIREMENTS" heading.
			m_top_title.text = m_data.GetLabel5() == null ? "REQUIREMENTS" : m_data.GetLabel5();
			m_is_normal = m_data.GetBool();
			m_incentive_display.SetActive(m_is_normal);
			m_hot_seat_display.SetActive(!m_is_normal);

			if( m_is_normal )
			{
				// Each counter pairs one label with two ints: Label with Int and Int2, Label2 with
				// Int3 and Int4, Label3 with Int5 and Int6, Label4 with Int7 and Int8. A colon is
				// appended to the label, e.g. "Races" becomes "Races:".
				if( m_data.GetLabel() != null )
				{
					m_race_count.gameObject.SetActive(true);
					m_race_count.SetData(m_data.GetLabel() + ":", m_data.GetInt(), m_data.GetInt2());
				}
				else
				{
					m_race_count.gameObject.SetActive(false);
				}

				if( m_data.GetLabel2() != null )
				{
					m_goal_1_tasks.gameObject.SetActive(true);
					m_goal_1_tasks.SetData(m_data.GetLabel2() + ":", m_data.GetInt3(), m_data.GetInt4()); 
				}
				else
				{
					m_goal_1_tasks.gameObject.SetActive(false);
				}

				if( m_data.GetLabel3() != null )
				{
					m_goal_2_tasks.gameObject.SetActive(true);
					m_goal_2_tasks.SetData(m_data.GetLabel3() + ":", m_data.GetInt5(), m_data.GetInt6());
				}
				else
				{
					m_goal_2_tasks.gameObject.SetActive(false);
				}

				if( m_data.GetLabel4() != null )
				{
					m_goal_3_tasks.gameObject.SetActive(true);
					m_goal_3_tasks.SetData(m_data.GetLabel4() + ":", m_data.GetInt7(), m_data.GetInt8());
				}
				else
				{
					m_goal_3_tasks.gameObject.SetActive(false);
				}
			}
			else
			{
				// In hot-seat mode GetLabel feeds this text, and the counters keep whatever values
				// earlier data gave them.
				m_hot_seat_text.text = m_data.GetLabel();
			}

			// Disabled wins over selected. Otherwise the selection flag, which is kept across
			// SetData calls, restores the highlight when the row is refilled with new data.
			if (!m_data.IsEnabled())
			{
				set_state_to_disabled();
			}
			else if (m_is_selected)
			{
				set_state_to_selected();
			}
			else
			{
				set_state_to_regular();
			}
			
			// Visibility is applied last, after the texts and animator state are set.
			this.gameObject.SetActive(m_data.IsVisible());
		}
		
		void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
		{
			set_state_to_selected();
		}
		
		void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
		{
			// parent list handles behavior
		}
		
		void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
		{
			set_state_to_deselected();
		}
		
		bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
		{
			return m_data.IsEnabled();
		}
		
		bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
		{
			return m_data.IsSelectable();
		}
		
		bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
		{
			return m_data.IsVisible();
		}
	
		/// <summary>
		/// Coroutine that waits for the race counter and then for each goal counter in turn.
		/// goal_id and new_goal_count are parallel arrays, so new_goal_count needs at least as many
		/// entries as goal_id. IDs other than 1, 2 or 3 are skipped; e.g. ids {2, 5} with counts
		/// {4, 9} animate only m_goal_2_tasks, to 4.
		/// </summary>
		public IEnumerator Anim_UpdateGoals(int new_race_count, int[] goal_id, int[] new_goal_count)
		{
			yield return m_race_count.Anim_UpdateImage( new_race_count);

			for( int i = 0; i < goal_id.Length; ++i )
			{
				if( goal_id[i] == 1 )
				{
					yield return m_goal_1_tasks.Anim_UpdateImage( new_goal_count[i]);
				}
				else if( goal_id[i] == 2 )
				{
					yield return m_goal_2_tasks.Anim_UpdateImage( new_goal_count[i]);
				}
				else if( goal_id[i] == 3 )
				{
					yield return m_goal_3_tasks.Anim_UpdateImage( new_goal_count[i]);
				}
			}
		}
	}
}
