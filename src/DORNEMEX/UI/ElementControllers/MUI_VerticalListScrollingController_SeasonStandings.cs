/*
 * Scrolls a vertical list of standings rows, showing totalShownLines rows at a time. Start sizes
 * the layout and works out the mask offset, then PlaceChildren stacks each element and reselects
 * the remembered index. Selection moves topButtonNum so the highlighted row stays inside the
 * window, while the arrow handlers move the window by one row without changing the highlight.
 * UpdateButtonPositions is the shared step: it slides the content rect from topButtonNum and
 * enables or disables both arrow buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Input;
using DORNEMEX.UI.Elements;
using DORNEMEX.Types;

namespace DORNEMEX.UI.ElementControllers
{
	[ExecuteInEditMode]
	public class MUI_VerticalListScrollingController_SeasonStandings : AElementController<IListElement>
	{
		#region Member Variables
		
		[SerializeField] private GameObject attachPointForCards;
												
		/// <summary>
		/// Index of the first row shown in the window; the window covers topButtonNum to
		/// topButtonNum + totalShownLines - 1.
		/// </summary>
		private int topButtonNum;
		private float offsetOfMask;
		
		/// <summary>
		/// Row spacing: row i is placed at y = i * -50, so each row sits 50 units below the
		/// previous one.
		/// </summary>
		private Vector3 offsetToNextBar = new Vector3(0, -50, 0); 
		public int totalShownLines = 3;
		private int currentHighlightedButtonIdx;
		
		[SerializeField] private GameObject m_slide_elements_rect;
		[SerializeField] private GameObject up_button;
		[SerializeField] private GameObject down_button;
		[SerializeField] private GameObject[] hide_wins_objects;
		[SerializeField] private MUI_HorizontalSwitch_AnimatedButton up_button_animated_button;
		[SerializeField] private MUI_HorizontalSwitch_AnimatedButton down_button_animated_button;
		[SerializeField] private LayoutElement m_layout_element_for_buttons;

		[SerializeField]
		private Image m_event_logo;

		[SerializeField]
		private Image m_season_logo;

		private const float HEIGHT_OF_DIVIDER_LINE = 2;
		
		#endregion
		
		
		#region AElementController Overrides
		
		public void AddNewButton(IListElement newButton)
		{
		    AddChild(newButton);
		}
		
		protected override void Start()
		{
			base.Start();
			
			// The layout must be tall enough for every shown row, e.g. 3 lines give 3 * 50 = 150.
			float minHeight = totalShownLines * -offsetToNextBar.y;
						
			if ( m_layout_element_for_buttons.minHeight != minHeight ) {
				m_layout_element_for_buttons.minHeight = minHeight;
			}
			
			if ( totalShownLines > 1 ) {
				// Half the extra rows' height, e.g. 3 lines give (3 - 1) * 0.5 * -50 = -50; with
				// one line it stays 0.
				offsetOfMask = (totalShownLines - 1) * 0.5f * offsetToNextBar.y;
			}
			
			PlaceChildren();
		}
		
		private void Update()
		{
			// Only player 0's input is read, and the arrows move the window, not the highlighted
			// row.
			if (InputSys.Global().GetPlayerControls(0).ButtonHit(GameDigitalControlType.UI_UP ) )
			{
				UpArrowBar();
			}

			if (InputSys.Global().GetPlayerControls(0).ButtonHit(GameDigitalControlType.UI_DOWN ) )
			{
				DownArrowBar();
			}
		}

		public void SetLogoImage(Sprite logo)
		{
			if (!m_event_logo.gameObject.activeSelf)
				m_event_logo.gameObject.SetActive(true);

			if (m_season_logo.gameObject.activeSelf)
				m_season_logo.gameObject.SetActive(false);

			m_event_logo.sprite = logo;
		}

		public void HideWinsColomn(){
			for(int i = 0; i < hide_wins_objects.Length; i++){
				if(hide_wins_objects[i].activeSelf == true){
					hide_wins_objects[i].SetActive(false);
				}
			}
		}
		
		#endregion


		#region MenuSelectedControllers

		/// <summary>
		/// Selects a button based on the order it was added to the list.
		/// </summary>
		/// <param name="buttonIdx">Zero indexed button order.</param>
		public void SelectButton(int buttonIdx)
		{
			if (m_elements.Length <= 0)
				return;

			// An index past the end leaves the current selection and the window unchanged.
			if (buttonIdx >= m_elements.Length)
				return;
						
			currentHighlightedButtonIdx = buttonIdx;
			// Stores the selected element's ID in the screen history as well as highlighting it.
			UIScreenHistory.Instance.SelectionStorageSetSelected(m_elements[currentHighlightedButtonIdx].GetSelectionID());
			highlight_button(currentHighlightedButtonIdx);
		}

		private void highlight_button(int button)
		{	
			currentHighlightedButtonIdx = button;
			
			// Scrolls just far enough to bring the row into view, e.g. with 3 shown lines, top 0
			// and button 4, the top becomes 2 and row 4 becomes the bottom row.
			if ( button >= topButtonNum + totalShownLines )
			{
				topButtonNum = button - totalShownLines + 1; 
			}
			else if ( button < topButtonNum )
			{
				topButtonNum = button;
			}

			UpdateButtonPositions();
		}

		#endregion

		#region Placement and Configuration
		
		private void UpdateButtonPositions() {
			Vector3 newElementsRectPosition = m_slide_elements_rect.transform.localPosition;

			// With 3 shown lines and top 2: y = 50 + 50 * 2 = 150, which lifts the rows so that
			// row 2 is at the top of the window.
			newElementsRectPosition.y = -offsetOfMask + -offsetToNextBar.y * topButtonNum;

			if ( m_slide_elements_rect.transform.localPosition != newElementsRectPosition ) {
				m_slide_elements_rect.transform.localPosition = newElementsRectPosition;
			}

			// When every element fits in the window, both arrows are disabled.
			if ( totalShownLines < m_elements.Length ) {
				if ( topButtonNum == 0 ) {
					up_button_animated_button.EnableButton( false );
				}
				else {
					up_button_animated_button.EnableButton( true );
				}
				// The down arrow turns off once the last window is full, e.g. 5 elements and 3
				// lines give top 2.
				if ( topButtonNum >= m_elements.Length - totalShownLines ) {
					down_button_animated_button.EnableButton( false );
				}
				else {
					down_button_animated_button.EnableButton( true );
				}
			}
			else {
				up_button_animated_button.EnableButton( false );
				down_button_animated_button.EnableButton( false );
			}
		}
		
		public void PlaceChildren() {
			for (int i = 0; i < m_elements.Length; i++) {
				Vector3 newPosition = Vector3.zero;
				newPosition.y = i * offsetToNextBar.y;
				m_elements[i].GetTransform().localPosition = newPosition;
			}

			UpdateButtonPositions();

			if ( m_elements.Length > 0 ) {
				// Reapplies the stored highlight, which can also move topButtonNum back so that
				// row is in view.
				SelectButton(currentHighlightedButtonIdx);
			}
		}
		
		public void SetTopButtonNum(int num)
		{
			topButtonNum = num;
			
			if ( topButtonNum < 0 )
			{
				topButtonNum = 0;
			}

			// Clamps so the last window is full. With fewer elements than shown lines the top
			// stays at zero.
			if ( topButtonNum >= m_elements.Length - totalShownLines )
			{
				topButtonNum = Mathf.Max( 0, m_elements.Length - totalShownLines );
			}

			UpdateButtonPositions();
		}

		#endregion
		
		#region Interaction
		
		public void UpArrowBar()
		{
			if ( topButtonNum > 0 )
			{
				up_button_animated_button.DoPressedAnim();
				topButtonNum--;
				UpdateButtonPositions();

				UISoundPlayer.PlaySelect();
			}
			else
			{
				UISoundPlayer.PlayBonk();
			}
		}
		
		public void DownArrowBar()
		{
			// With fewer elements than shown lines, the bound is negative, so this always plays
			// the bonk sound.
			if (topButtonNum < m_elements.Length - totalShownLines )
			{
				down_button_animated_button.DoPressedAnim();
				topButtonNum++;
				UpdateButtonPositions();

				UISoundPlayer.PlaySelect();
			}
			else
			{
				UISoundPlayer.PlayBonk();
			}
		}
	
		#endregion
		
		protected override void AddChild( IListElement newChild )
		{
			// Passing false keeps the child's local transform values rather than its world
			// position.
			newChild.GetTransform().SetParent(attachPointForCards.transform, false);
			
			RepopulateFromChildren();
		}

	}
}
