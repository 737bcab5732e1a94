/*
 * Lays out a row of list elements on a sliding rect and keeps a window of totalShownRectangles of
 * them in view, scrolling the rect so the highlighted element stays visible. Start runs
 * PlaceChildren, which sizes the mask and spacing from the title bar, centres the row and picks a
 * first selection when screen history holds none. Joystick input goes through ChangeIdx, which
 * finds the current element by the selection ID in UIScreenHistory, clamps the move and calls
 * SelectButton; SelectButton stores the new ID, moves the window through highlight_button and
 * update_button_holder_position, and sets the arrow buttons. Update also follows any element that
 * reports itself selected, moving the window without touching history.
 */
namespace DORNEMEX.UI.ElementControllers
{
   using UnityEngine;
   using System.Collections;
   using DORNEMEX.UI.Elements;
   using DORNEMEX.Types;

   public class MUI_HorizontalListController : AElementController<IListElement>, ISelectableElementController
   {
      private const float PIXELS_OF_MASKING_ROOM = 10.0f;

      private const float GAP_BETWEEN_TITLEBAR_AND_ITEMS = 20.0f;

      private CanvasGroup m_canvas_group;

      // UI references
      [HideInInspector]
      public GameObject m_slide_elements_rect;

      [HideInInspector]
      [SerializeField]
      private GameObject attachPointForCards;

      [SerializeField]
      private MUI_AnimatedButton left_button_animated_button;
      [SerializeField]
      private MUI_AnimatedButton right_button_animated_button;
      [SerializeField]
      private GameObject attach_point_for_titlebar;
      [SerializeField]
      private RectTransform masking_rect;

      // GLOBAL SETTINGS (inspector)
      [SerializeField]
      private bool m_uses_screen_history = true;
      public GameObject m_can_scroll_left_image;
      public GameObject m_can_scroll_right_image;

      /// <summary>
      /// Distance between neighbouring cards; PlaceChildren overwrites it when both a title bar and
      /// a first card with RectTransforms exist.
      /// </summary>
      public float offsetToNextBarX = 400.0f;
      /// <summary>
      /// Seconds ScrollTo takes, since it adds deltaTime divided by this value to its lerp factor
      /// each frame.
      /// </summary>
      public float m_scrollSpeed = 0.5f;
      public int totalShownRectangles = 4;      // this is the total number of rectangles to indicate bars in a horizontal slide menu. 4 is a good default

      // INTERNAL DATA
      private float xOffsetOfRectangles;        // this borrows from what magnitude to allow for all rectangles to slide as a group
      /// <summary>
      /// Index of the first card in the visible window.
      /// </summary>
      private int topButtonNum;
      private bool m_listen_to_controls = true;
      /// <summary>
      /// Set true by PlaceChildren when there are more elements than fit the window; while it is
      /// false, update_button_holder_position leaves the arrow buttons alone.
      /// </summary>
      private bool showRightLeftArrows;
      /// <summary>
      /// Index of the element the window follows; it starts at 0, so PlaceChildren's default
      /// selection is the first element.
      /// </summary>
      private int currentHighlightedButtonIdx;

      private UIW_MenuJoystick m_menu_joystick;

      //On the History Selection Storage - Some menus do not come through nav.
      //The solution: Have the menu tell us if it should come through history in the editor.
      //On Load check the history storage
      //If we loaded from the history storage, use it
      //Otherwise default to our first item
      private bool m_had_no_history_selection;

      #region Public Setters

      /// <summary>
      /// Selects the first element whose selection ID equals the history string; nothing changes if
      /// history is empty or nothing matches.
      /// </summary>
      public void UpdateForCurrentSelection()
      {
         string screen_history_selection = BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected();
         if (screen_history_selection != null)
         {
            for (int i = 0; i < m_elements.Length; i++)
            {
               if (m_elements[i].GetSelectionID() == screen_history_selection)
               {
                  SelectButton(i);
                  break;
               }
            }
         }
      }

      public void AddNewButton(IListElement newButton)
      {
         AddChild(newButton);
      }

      /// <summary>
      /// Ignores indices that are out of range or disabled. The old element is deselected before
      /// the index changes, and the new ID is written to history, which is what ChangeIdx later
      /// reads to find the current position.
      /// </summary>
      public void SelectButton(int buttonIdx)
      {
         if (button_can_be_selected(buttonIdx))
         {
            if (currentHighlightedButtonIdx != buttonIdx)
            {
               m_elements[currentHighlightedButtonIdx].OnDeselect();
            }
            currentHighlightedButtonIdx = buttonIdx;
            BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(m_elements[currentHighlightedButtonIdx].GetSelectionID());
            highlight_button(currentHighlightedButtonIdx);
            m_elements[currentHighlightedButtonIdx].OnSelect();
         }
      }

      public void PlaceChildren()
      {
         // Using the title bar to get the total rect width for the bars, as titlebar is positioned outside of the bars.
         // getting this before setting the children list scale is important

         if (attach_point_for_titlebar.transform.childCount > 0)
         {
            Transform titlebar_transform = attach_point_for_titlebar.transform.GetChild(0);
            if (titlebar_transform != null && m_elements.Length > 0)
            {
               RectTransform titlebar_rect = titlebar_transform.GetComponent<RectTransform>();
               RectTransform elementTransform = m_elements[0].GetTransform().GetComponent<RectTransform>();

               if (titlebar_rect != null && elementTransform != null)
               {
                  float titlebarWidth = titlebar_rect.sizeDelta.x;
                  float cardWidth = elementTransform.sizeDelta.x;

                  // Widen the masking element to the title bar
                  Vector2 masking_size = masking_rect.sizeDelta;
                  masking_size.x = titlebarWidth + GAP_BETWEEN_TITLEBAR_AND_ITEMS;
                  masking_rect.sizeDelta = masking_size;

                  Vector3 new_titlebar_pos = attach_point_for_titlebar.transform.localPosition;
                  // Lifts the title bar by half a card, half its own height and the gap; for
                  // example, cards 300 high and a bar 60 high put it at y 200.
                  new_titlebar_pos.y = elementTransform.sizeDelta.y * 0.5f + titlebar_rect.sizeDelta.y * 0.5f + GAP_BETWEEN_TITLEBAR_AND_ITEMS;
                  attach_point_for_titlebar.transform.localPosition = new_titlebar_pos;

                  // Spaces the cards so the shown ones exactly span the title bar: width 1000,
                  // cards 200 wide and 4 shown give (1000 - 800) / 3 + 200 ≈ 266.7, and three gaps
                  // plus one card make 1000. With one card shown, the spacing is one and a half
                  // cards.
                  if (totalShownRectangles > 1)
                  {
                     offsetToNextBarX = (titlebarWidth - (cardWidth * totalShownRectangles)) / (totalShownRectangles - 1) + cardWidth;
                  }
                  else
                  {
                     offsetToNextBarX = cardWidth * 1.5f;
                  }

               }

            }

         }

         for (int i = 0; i < m_elements.Length; i++)
         {
            // Position
            Vector3 localPosition = Vector3.zero;

            // Card i sits at i times the spacing along the sliding rect, so moving that rect by
            // one spacing shifts the view by one card.
            localPosition.x = i * offsetToNextBarX;
            m_elements[i].GetTransform().localPosition = localPosition;

            m_elements[i].GetTransform().localScale = Vector3.one;
         }

         // move the slide rect over by half the total width, so that the middle rect is center (plus half a bar) when it slides to the right most position
         Vector3 localPos = m_slide_elements_rect.transform.localPosition;
         // Centres the window on x 0: with spacing 266.7 and 4 shown the offset is -400, which
         // places card 0 at -400 and card 3 at +400.
         xOffsetOfRectangles = offsetToNextBarX * ((totalShownRectangles - 1) * -0.5f);
         localPos.x = xOffsetOfRectangles;
         m_slide_elements_rect.transform.localPosition = localPos;

         // This is the only place the flag becomes true; only TurnOffArrows sets it back to false.
         if (totalShownRectangles < m_elements.Length)
         {
            showRightLeftArrows = true;
         }

         if (!showRightLeftArrows)
         {
            m_can_scroll_left_image.SetActive(false);
            m_can_scroll_right_image.SetActive(false);
         }


         //On Load check the history storage
         //If we loaded from the history storage, use it
         //Otherwise default to our first item


         string latest_section_selection = m_uses_screen_history ? BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected() : null;
         // With m_uses_screen_history off, history counts as empty. When history does hold a
         // selection, nothing is selected here and m_had_no_history_selection keeps the false
         // value set in Start.
         if (latest_section_selection == null)
         {
            m_had_no_history_selection = true;
            if (m_elements.Length > 0)
            {
               SelectButton(currentHighlightedButtonIdx);
            }
         }
      }

      public void TurnOffArrows()
      {
         showRightLeftArrows = false;
         m_can_scroll_left_image.SetActive(false);
         m_can_scroll_right_image.SetActive(false);
      }

      public void ListenToControls(bool value)
      {
         // Turning input back on reselects the current element, which writes its ID to history
         // again; turning it off clears the history selection, so FindCurrentButton returns -1
         // until something is selected.
         m_listen_to_controls = value;
         if (m_listen_to_controls)
         {
            SelectButton(currentHighlightedButtonIdx);
         }
         else
         {
            BaseSingleton<UIScreenHistory>.Instance.SelectionStorageClearSelected();
         }
      }

      public bool HadNoHistorySelection()
      {
         return m_had_no_history_selection;
      }

      public void ClearSelection()
      {
         BaseSingleton<UIScreenHistory>.Instance.SelectionStorageClearSelected();
      }

      #endregion Public Setters

      #region Event Subscriptions

      public override void DoPostScreenRegister()
      {
         m_menu_joystick = GetComponentInParent<UIW_MenuJoystick>();
         if (m_menu_joystick != null)
         {
            m_menu_joystick.e_onJoystickLeft += JoystickLeft;
            m_menu_joystick.e_onJoystickRight += JoystickRight;
         }
      }

      public override void DoPreScreenTransitionOff()
      {
         if (m_menu_joystick != null)
         {
            m_menu_joystick.e_onJoystickLeft -= JoystickLeft;
            m_menu_joystick.e_onJoystickRight -= JoystickRight;
         }
      }

      #endregion Event Subscriptions

      #region Unity Lifecycle Functions

      protected override void Start()
      {
         base.Start();
         // Reset before PlaceChildren, which sets it true only when there is no history selection.
         // m_canvas_group is found after that, and the joystick callbacks read it, so they depend
         // on Start having run.
         m_had_no_history_selection = false;
         PlaceChildren();
         m_canvas_group = GetComponentInParent<CanvasGroup>();
      }

      private void OnDestroy()
      {
      }

      #endregion Unity Lifecycle Functions

      #region Interaction Callbacks

      void JoystickLeft()
      {
         if (m_listen_to_controls && m_canvas_group.interactable)
         {
            ChangeIdx(-1);
         }
      }

      void JoystickRight()
      {
         if (m_listen_to_controls && m_canvas_group.interactable)
         {
            ChangeIdx(1);
         }
      }

      #endregion Interaction Callbacks

      #region Interaction Logic

      /// <summary>
      /// Maps the history string back to an index; -1 means there is no history selection or no
      /// element with that ID.
      /// </summary>
      public int FindCurrentButton()
      {
         string latest_section_selection = BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected();
         if (latest_section_selection != null)
         {
            for (int i = 0; i < m_elements.Length; i++)
            {
               if (m_elements[i].GetSelectionID() == latest_section_selection)
               {
                  return i;
               }
            }
         }
         return -1;
      }

      // The function will clamp rather than loop, returns true if successful
      bool ChangeIdx(int offset)
      {
         // The position comes from history rather than currentHighlightedButtonIdx, so when no
         // history selection matches, the input does nothing and returns false.
         int current_idx = FindCurrentButton();
         if (current_idx >= 0)
         {
            int desired_index = current_idx + offset;
            // clamp
            bool animate_button = true;

            // Clamp example: with 5 elements at index 4, offset +1 gives 5, which is clamped to 4
            // with no arrow animation; that equals the current index, so it bonks and returns
            // false.
            if (desired_index < 0)
            {
               desired_index = 0;
               animate_button = false;
            }
            if (desired_index >= m_elements.Length)
            {
               desired_index = m_elements.Length - 1;
               animate_button = false;
            }
            if (animate_button)
            {
               if (offset < 0)
               {
                  left_button_animated_button.DoPressedAnim();
               }
               if (offset > 0)
               {
                  right_button_animated_button.DoPressedAnim();
               }
            }

            if (desired_index != current_idx)
            {
               // A disabled neighbour blocks the move rather than being skipped; the bonk still
               // returns true because the target index differed.
               if (button_can_be_selected(desired_index))
               {
                  SelectButton(desired_index);
                  BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected(m_elements[desired_index].GetSelectionID());
                  UISoundPlayer.PlaySelect();
               }
               else
               {
                  UISoundPlayer.PlayBonk();
               }
               return true;
            }
            else
            {
               UISoundPlayer.PlayBonk();
            }
         }
         return false;
      }

      void Update()
      {
         for (int i = 0; i < m_elements.Length; i++)
         {
            // Follows the first element that reports itself selected; the window moves, but
            // history and OnSelect are left alone. If no element is selected, nothing changes.
            if (m_elements[i].IsSelected())
            {
               if (currentHighlightedButtonIdx != i)
               {
                  highlight_button(i);
               }
               return;
            }
         }
      }

      public int GetTopNum()
      {
         return topButtonNum;
      }

      public IEnumerator ScrollToHalfCardOffset(int buttonOffset)
      {
         Vector3 slide_rect_to = m_slide_elements_rect.transform.localPosition;

         // Targets half a spacing to the right of the offset's normal position; for example,
         // offset 2 with spacing 266.7 and base -400 gives -400 - 533.3 + 133.3 = -800.
         // topButtonNum is updated only after the scroll ends, so a highlight change during the
         // scroll uses the old window start.
         slide_rect_to.x = xOffsetOfRectangles + (-offsetToNextBarX * buttonOffset) + offsetToNextBarX * 0.50f;
         yield return StartCoroutine(ScrollTo(slide_rect_to, m_scrollSpeed));

         topButtonNum = buttonOffset;
      }

      public IEnumerator ScrollToOffset(int buttonOffset)
      {
         Vector3 slide_rect_to = m_slide_elements_rect.transform.localPosition;

         slide_rect_to.x = xOffsetOfRectangles + (-offsetToNextBarX * buttonOffset);
         yield return StartCoroutine(ScrollTo(slide_rect_to, m_scrollSpeed));

         topButtonNum = buttonOffset;
      }

      private IEnumerator ScrollTo(Vector3 goto_position, float speed)
      {
         Vector3 cur_position = m_slide_elements_rect.transform.localPosition;

         float scale = 0.0f;

         // The frame in which scale passes 1 is not drawn, so the final assignment snaps to the
         // exact goal. A speed of 0 makes the step infinite, so the scroll ends after one frame.
         while (scale <= 1.0f)
         {
            m_slide_elements_rect.transform.localPosition = Vector3.Lerp(cur_position, goto_position, scale);
            yield return null;
            scale += ((1.0f / speed) * Time.deltaTime);
         }
         m_slide_elements_rect.transform.localPosition = goto_position;
      }

      public void SnapToOffset(int buttonOffset)
      {
         Vector3 slide_rect_to = m_slide_elements_rect.transform.localPosition;
         // Jumps straight to the offset's position; topButtonNum and the arrow buttons are left
         // unchanged.
         slide_rect_to.x = xOffsetOfRectangles + (-offsetToNextBarX * buttonOffset);
         m_slide_elements_rect.transform.localPosition = slide_rect_to;
      }


      // This function assumes that we're highlighting a new button  
      private void highlight_button(int button)
      {
         currentHighlightedButtonIdx = button;
         // Moves the window only as far as needed: with 4 shown and top 0, button 5 sets top to 2
         // (window 2..5); button 1 with top 2 sets top to 1; a button already in the window leaves
         // top alone.
         if (button >= (topButtonNum + totalShownRectangles))
         {
            topButtonNum = (button - totalShownRectangles) + 1;
         }
         else if (button < topButtonNum)
         {
            topButtonNum = button;
         }

         update_button_holder_position();
      }

      private void update_button_holder_position()
      {
         Vector3 slide_rect_to = m_slide_elements_rect.transform.localPosition;
         slide_rect_to.x = xOffsetOfRectangles + (-offsetToNextBarX * topButtonNum);
         m_slide_elements_rect.transform.localPosition = slide_rect_to;
         if (showRightLeftArrows)
         { 
            // The left arrow is off at the first window and the right one once the window reaches
            // the end; for example, 6 elements with 4 shown disable the right arrow at top 2 or
            // more.
            if (topButtonNum == 0)
            {
               left_button_animated_button.EnableButton(false);
            }
            else
            {
               left_button_animated_button.EnableButton(true);
            }
            if (topButtonNum >= m_elements.Length - totalShownRectangles)
            {
               right_button_animated_button.EnableButton(false);
            }
            else
            {
               right_button_animated_button.EnableButton(true);
            }
         }

      }

      bool button_can_be_selected(int buttonIdx)
      {
         // Each element must carry an IMUI_Selectable component on its transform; otherwise
         // GetComponent returns null and the call throws.
         return buttonIdx >= 0 && buttonIdx < m_elements.Length && !m_elements[buttonIdx].GetTransform().GetComponent<IMUI_Selectable>().IsDisabled();
      }
      #endregion Interaction Logic


      #region Private Helpers   
      #endregion Private Helpers

      #region Abstract Override

      // Can't issue base calls as access to IElement is wrong.
      // Instead we can issue our own subclasss calls which overload with our on class
      protected override void AddChild(IListElement newChild)
      {

         // Passing false keeps the card's local position, rotation and scale instead of its world
         // placement; cards are positioned only in PlaceChildren, not here.
         newChild.GetTransform().SetParent(attachPointForCards.transform, false);

         RepopulateFromChildren();
      }

      #endregion
   }
}
