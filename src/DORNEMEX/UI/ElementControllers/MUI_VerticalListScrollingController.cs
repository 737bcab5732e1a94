using UnityEngine;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers
{
	/// <summary>
	/// This controls a vertical list that scrolls up and down
	/// </summary>
	[ExecuteInEditMode]
	public class MUI_VerticalListScrollingController : AElementController<IListElement>
	{
        /// <summary>
        /// The object the list elements are attached to
        /// </summary>
        [SerializeField]
        GameObject attachPointForCards;

		[SerializeField]
		private GameObject m_mask_rect ;

		[SerializeField]
		private GameObject m_slide_elements_rect ;

		[SerializeField]
		private GameObject m_bottom_arrow_button;
    
        [SerializeField]
        GameObject up_button;

        [SerializeField]
        GameObject down_button;

        [SerializeField]
        MUI_HorizontalSwitch_AnimatedButton up_button_animated_button;

        [SerializeField]
        MUI_HorizontalSwitch_AnimatedButton down_button_animated_button;

		Vector3 offsetToNextBar = new Vector3(0,-50,0);
		private int topButtonNum;
		private float offsetOfMask = 0.0f;
		public int totalShownLines = 3;
		int currentHighlightedButtonIdx;

		#region Unity UI mods
		/// <summary>
		/// This is height of the divider line between the cards
		/// </summary>
		private const float HEIGHT_OF_DIVIDER_LINE = 2f;
		#endregion

		/// <summary>
		/// Adds a new button to the list.
		/// </summary>
		/// <param name="newButton"></param>
		public void AddNewButton(IListElement newButton)
		{
			AddChild(newButton);
		}

		/// <summary>
		/// Initialize the the static list - make sure everything is touched.
		/// </summary>
		protected override void Start()
		{
			base.Start();

			//set size of elements here
            Rect		rect = m_mask_rect.transform.GetComponent<RectTransform>().rect;
			// offsetToNextBar.y is negative, so it is negated for a positive height: 3 lines × 50
			// = 150.
			rect.height = totalShownLines * -offsetToNextBar.y;
			m_mask_rect.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.width, rect.height);

			if (totalShownLines > 1)
			{
				// Centres the mask on the middle row: with 3 lines it is (3 − 1) × 0.5 × −50 =
				// −50; with one line it stays 0.
				offsetOfMask = ((totalShownLines - 1) * 0.5f) * offsetToNextBar.y;
			}

			// get offset for mask
			Vector3	new_pos = m_mask_rect.transform.localPosition;
			new_pos.y = offsetOfMask;
			m_mask_rect.transform.localPosition = new_pos;

			//set down arrow
			if (m_bottom_arrow_button != null)
			{
				Vector3	bot_new_pos = m_bottom_arrow_button.transform.localPosition;
				// Puts the arrow below the last shown line plus the divider: 3 × −50 + 2 = −148.
				bot_new_pos.y = totalShownLines * offsetToNextBar.y + HEIGHT_OF_DIVIDER_LINE;
				m_bottom_arrow_button.transform.localPosition = bot_new_pos;
			}

			// The serialized animated buttons are replaced here by the components on the up and
			// down objects, so those objects must carry one.
			up_button_animated_button = up_button.GetComponent<MUI_HorizontalSwitch_AnimatedButton>();
			down_button_animated_button = down_button.GetComponent<MUI_HorizontalSwitch_AnimatedButton>();

			PlaceChildren();
		}

		private void Update()
		{
			// Only player 0's up and down presses scroll the view; they move the top row but not
			// the highlighted button.
			if (InputSys.Global().GetPlayerControls(0).ButtonHit (DORNEMEX.Input.GameDigitalControlType.UI_UP))
			{
				UpArrowBar ();
			}
			if (InputSys.Global().GetPlayerControls(0).ButtonHit (DORNEMEX.Input.GameDigitalControlType.UI_DOWN))
			{
				DownArrowBar ();
			}
		}

		/// <summary>
		/// Set the selected button and scroll the list so that it is in view.
		/// </summary>
		/// <param name="buttonIdx"></param>
		public void SelectButton(int buttonIdx)
		{
			// Indexes at or past the end are ignored, but negative ones are not checked.
			if(m_elements.Length <= 0)
			{
				return;
			}
			if(buttonIdx >= m_elements.Length)
			{
				return;
			}

			currentHighlightedButtonIdx = buttonIdx;
            // Writes the shared history selection with no check that the singleton exists.
            DORNEMEX.Types.BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(m_elements[currentHighlightedButtonIdx].GetSelectionID());

			highlight_button(currentHighlightedButtonIdx);
		}

		/// <summary>
		/// Highlight the button and move the top of the list so that it is in view
		/// </summary>
		private void highlight_button(int button)
		{
			currentHighlightedButtonIdx = button;
			if (button >= (topButtonNum + totalShownLines))
			{
	  			// With 3 shown lines and button 7, the top becomes 7 − 3 + 1 = 5, so the button
	  			// sits on the bottom line.
	  			topButtonNum = button - totalShownLines + 1;
			}
			else if (button < topButtonNum)
			{
				topButtonNum = button;
			}

			UpdateButtonPositions();
		}

		/// <summary>
		/// Position the button list to the topButtonNum.  topButtonNum affects the ui when it slides
		/// </summary>
		private void UpdateButtonPositions()
		{		
			Vector3	new_pos = m_slide_elements_rect.transform.localPosition;
			// A top row of 2 with 3 lines gives 50 + 50 × 2 = 150, which lines row 2 up with the
			// mask top.
			new_pos.y = -offsetOfMask + (-offsetToNextBar.y * topButtonNum);
			m_slide_elements_rect.transform.localPosition = new_pos;

			if (totalShownLines < m_elements.Length)
			{
				if (topButtonNum == 0)
				{
					up_button_animated_button.EnableButton(false);
				}
				else
				{
					up_button_animated_button.EnableButton(true);
				}

				// Both arrows are disabled when all elements fit; otherwise the down arrow is off
				// once the last row is shown.
				if (topButtonNum >= (m_elements.Length - totalShownLines))
				{
					down_button_animated_button.EnableButton(false);
				}
				else
				{
					down_button_animated_button.EnableButton(true);
				}
			}
			else
			{
				up_button_animated_button.EnableButton(false);
				down_button_animated_button.EnableButton(false);
			}
		}

		/// <summary>
		/// Go through the children and lay them out in sequence  
		/// </summary>
		public void PlaceChildren()
		{
			for(int i = 0; i < m_elements.Length; ++i)
			{
				Vector3	desiredDirectionOnRelativePositionAxis = Vector3.zero;

				// Rows are laid out 50 units apart going down: row 0 at 0, row 1 at −50, row 2 at
				// −100.
				desiredDirectionOnRelativePositionAxis.y = (float)i;
				m_elements[i].GetTransform().localPosition = 
					desiredDirectionOnRelativePositionAxis * offsetToNextBar.y;
			}

			UpdateButtonPositions();
			// Reapplying the selection after layout makes it scroll the highlighted row back into
			// view.
			SelectButton(currentHighlightedButtonIdx);
		}

		/// <summary>
		/// Set the top "index" in the buttons
		/// </summary>
		/// <param name="num"></param>
		public void SetTopButtonNum(int num)
		{
			topButtonNum = num;
			
			if (topButtonNum < 0)
			{
				topButtonNum = 0;
			}
			// With fewer elements than shown lines the upper bound is negative, so the top stays
			// at 0; with 5 elements and 3 lines the top can be at most 2.
			if (topButtonNum >= (m_elements.Length - totalShownLines))
			{
				topButtonNum = Mathf.Max(0, m_elements.Length - totalShownLines);
			}

			UpdateButtonPositions();
		}

		/// <summary>
		/// Move the list up one item
		/// </summary>
		public void UpArrowBar()
		{
			if (topButtonNum > 0)
			{
				// animate button
                up_button_animated_button.DoPressedAnim();
                topButtonNum--;
				UpdateButtonPositions();
			}
		}

		/// <summary>
		/// Move the list down one item
		/// </summary>
		public void DownArrowBar()
		{
			// This uses every element, not only active ones; with 5 elements and 3 lines the list
			// stops when the top row is 2.
			if (topButtonNum < (m_elements.Length - totalShownLines))
			{
				// animate button
                down_button_animated_button.DoPressedAnim();
				topButtonNum ++;
				UpdateButtonPositions();
			}
		}
		

        protected override void AddChild(IListElement newChild)
        {
            newChild.GetTransform().SetParent(attachPointForCards.transform, false);
            RepopulateFromChildren();
        }
	}
}
