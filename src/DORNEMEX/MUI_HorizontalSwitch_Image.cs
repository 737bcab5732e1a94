/*
 * Drives a left/right option picker in a vertical menu list whose options carry a Sprite instead
 * of text. The current sprite is shown in one of two Image fields depending on focus, and the
 * current option's ID is stored as the element's int value. selectNum indexes options; it is moved
 * by arrow buttons, or by joystick events that only act when this row's list wrapper matches the
 * stored selection. Update calls UpdateData every frame to bring the arrows, both images and the
 * element value in line with selectNum. The joystick handlers are removed only in
 * DoPreScreenTransitionOff, because OnDestroy here is empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using DORNEMEX.Types;

namespace DORNEMEX
{
	namespace UI
	{
		namespace Elements
		{
			/// <summary>
			/// ExecuteInEditMode makes Update, and so UpdateData, run in the editor as well.
			/// </summary>
			[ExecuteInEditMode]
			public class MUI_HorizontalSwitch_Image : AIntElement, IVerticalListToggle
			{
			


				/// <summary>
				/// OnSelect and OnDeselect keep one of the two images active at a time, and
				/// UpdateData gives both the same sprite.
				/// </summary>
				[HideInInspector]
				public Image 		unhighlightedImageField;
				[HideInInspector]
				public Image 		highlightedImageField;

				/// <summary>
				/// Looked up as children named ArrowLeft and ArrowRight in Element_Setup; without
				/// them Find returns null and setup throws.
				/// </summary>
				private GameObject left_button;
				private GameObject right_button;
                private MUI_HorizontalSwitch_AnimatedButton left_button_animated_button;
                private MUI_HorizontalSwitch_AnimatedButton right_button_animated_button;

				/// <summary>
				/// SetNumberOfChoices never leaves fewer than this many entries.
				/// </summary>
				private const int 	MIN_SELECTIONS = 2;
				
				/// <summary>
				/// Index order is the order the arrows step through.
				/// </summary>
				[HideInInspector]
				public DisplayAndProgramNames[] options;
				
				
				[Serializable]
				public struct DisplayAndProgramNames
				{
					/// <summary>
					/// Sprite assigned to both image fields while this entry is current.
					/// </summary>
					public Sprite image;
					/// <summary>
					/// Stored as the element value while this entry is current, and matched by
					/// SetID.
					/// </summary>
					public int ID;
				}




				/// <summary>
				/// Index into options, kept within 0..options.Length-1 by the arrows and
				/// SetNumberOfChoices.
				/// </summary>
				private int 		selectNum;
				private bool showButtons;
				UIW_MenuJoystick m_menu_joystick;

				protected override void Element_Awake()
				{
					// Starts unfocused, with the unhighlighted image active and showButtons false,
					// so the refresh in Element_Setup hides both arrows.
					OnDeselect();
					Element_Setup();
				}

				public override void DoPostScreenRegister()
				{
					// Joystick events come from the nearest UIW_MenuJoystick on this object or
					// above it; if there is none, only direct arrow calls move the switch.
					m_menu_joystick = GetComponentInParent<UIW_MenuJoystick> ();
					if (m_menu_joystick != null)
					{
						m_menu_joystick.e_onJoystickLeft += JoystickLeft;
						m_menu_joystick.e_onJoystickRight += JoystickRight;
					}
				}

				/// <summary>
				/// The only place these handlers are removed, since OnDestroy below does nothing.
				/// </summary>
				public override void DoPreScreenTransitionOff()
				{
					if (m_menu_joystick != null)
					{
						m_menu_joystick.e_onJoystickLeft -= JoystickLeft;
						m_menu_joystick.e_onJoystickRight -= JoystickRight;
					}
				}

				protected void Element_Setup()
				{

					left_button = this.transform.Find("ArrowLeft").gameObject;
                    right_button = this.transform.Find("ArrowRight").gameObject;

                    left_button_animated_button = left_button.GetComponent<MUI_HorizontalSwitch_AnimatedButton>();
                    right_button_animated_button = right_button.GetComponent<MUI_HorizontalSwitch_AnimatedButton>();

					// Requires at least one option, or the indexing throws.
					SetElementValue(options[selectNum].ID);

                    this.UpdateData();
				}

				private void OnDestroy()
				{
				}

				private void JoystickLeft()
				{
					if (BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected () != null)
					{
						// The wrapper sits two levels up. Comparing its ID with the stored
						// selection limits the joystick to the focused row.
						GameObject multiFunctionSelection = this.transform.parent.gameObject.transform.parent.gameObject;
						MUI_VerticalListWrapper wrapper = multiFunctionSelection.GetComponent<MUI_VerticalListWrapper> ();
						if (wrapper != null && wrapper.GetSelectionID () == BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected ())
					    {
                            LeftArrow();
                            // The pressed animation runs even when the move was refused at the
                            // start of the list.
                            left_button_animated_button.DoPressedAnim();
						}
					}
				}

				private void JoystickRight()
				{
					if (BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected () != null)
					{
						GameObject multiFunctionSelection = this.transform.parent.gameObject.transform.parent.gameObject;
                        MUI_VerticalListWrapper wrapper = multiFunctionSelection.GetComponent<MUI_VerticalListWrapper>();
                        if (wrapper != null && wrapper.GetSelectionID() == BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected())
                        {
                            RightArrow();
                            right_button_animated_button.DoPressedAnim();
						}
					}
				}

				private void Update()
				{
                    this.UpdateData();
				}

                /// <summary>
                /// Swaps to the highlighted image and lets UpdateData show arrows from its next
                /// run.
                /// </summary>
                public void OnSelect()
                {
                    showButtons = true;
               
                    if (unhighlightedImageField.gameObject.activeSelf)
                    {
                        unhighlightedImageField.gameObject.SetActive(false);
                    }
                    if (!highlightedImageField.gameObject.activeSelf)
                    {
                        highlightedImageField.gameObject.SetActive(true);
                    }

                }

                public void OnDeselect()
                {
                    showButtons = false;
                    if (!unhighlightedImageField.gameObject.activeSelf)
                    {
                        unhighlightedImageField.gameObject.SetActive(true);
                    }
                    if (highlightedImageField.gameObject.activeSelf)
                    {
                        highlightedImageField.gameObject.SetActive(false);
                    }
                }




                /// <summary>
                /// Linear search in which the first match wins. A missing ID returns without
                /// changing or refreshing anything.
                /// </summary>
                public void SetID(int idValue)
                {

                    bool found = false;
                    for (int i = 0; i < options.Length; i++)
                    {

                        if (options[i].ID == idValue)
                        {
                            selectNum = i;
                            found = true;
                            break;
                        }

                    }

                    if (!found)
                    {
                        return;
                    }

                    this.UpdateData();
                }

				//sets the image we want to display for our selection.
				public void UpdateData()
				{
                    // With 2 options: index 0 shows only the right arrow, and index 1 only the
                    // left.
                    if (this.showButtons)
                    {
                        if (this.selectNum <= 0)
                        {
                            if (this.left_button_animated_button.gameObject.activeSelf)
                            {
                                this.left_button_animated_button.EnableButton(false);
                            }
                        }
                        else
                        {
                            if (!this.left_button_animated_button.gameObject.activeSelf)
                            {
                                this.left_button_animated_button.EnableButton(true);
                            }
                        }
                        if (this.selectNum >= options.Length - 1)
                        {
                            if (this.right_button_animated_button.gameObject.activeSelf)
                            {
                                this.right_button_animated_button.EnableButton(false);
                            }
                        }
                        else
                        {
                            if (!this.right_button_animated_button.gameObject.activeSelf)
                            {
                                this.right_button_animated_button.EnableButton(true);
                            }
                        }
                    }
                    else
                    {
                        // Unfocused rows drop both arrows immediately, skipping their hide
                        // animation.
                        this.left_button_animated_button.ForceHide();
                        this.right_button_animated_button.ForceHide();
                    }

                    // Both images end up showing options[selectNum].image, which is null for
                    // entries added by SetNumberOfChoices.
                    if (unhighlightedImageField.sprite != options[selectNum].image)
                    {
                        unhighlightedImageField.sprite = options[selectNum].image;
                    }

                    if (highlightedImageField.sprite != options[selectNum].image)
                    {
                        highlightedImageField.sprite = options[selectNum].image;
                    }

                    // Keeps the element value equal to the current option's ID when selectNum was
                    // changed without a SetElementValue call, as in SetID.
                    if(this.GetElementValue() != this.options[selectNum].ID)
                    {
                        SetElementValue(this.options[selectNum].ID);
                    }
				}

				//if we hit one of the arrows.
				public void RightArrow()
				{
					// Example with 4 options at index 3: it becomes 4, is clamped back to 3 and
					// bonks, and no value change or interaction event is raised.
					selectNum++;
					if (selectNum >= options.Length)
					{
						selectNum = options.Length - 1;
						UISoundPlayer.PlayBonk();
					}
					else
					{
						SetElementValue(this.options[selectNum].ID);
						OnInteractionEvent();
						UISoundPlayer.PlaySelect();
					}
				}

				//if we hit one of the arrows.
				public void LeftArrow()
				{
					// From index 0 it drops to -1, is reset to 0 and bonks; otherwise the new ID
					// is stored and announced.
					selectNum--;
					if (selectNum < 0)
					{
						selectNum = 0;
						UISoundPlayer.PlayBonk();
					}
					else
					{
						SetElementValue(options[selectNum].ID);
						OnInteractionEvent();
						UISoundPlayer.PlaySelect();
					}
				}


                /// <summary>
                /// Resizes options and keeps existing entries. New entries have a null image and ID
                /// 0. selectNum is clamped to the new length.
                /// </summary>
                public void SetNumberOfChoices(int numChoices)
                {
                    // A request for 0 or 1 choices yields 2.
                    if (numChoices < MIN_SELECTIONS)
                    {
                        numChoices = MIN_SELECTIONS;
                    }
                    
                    if (numChoices != options.Length)
                    {
                        System.Array.Resize<DisplayAndProgramNames>(ref options, numChoices);
                    }

                    // Example: shrinking to 2 entries with selectNum 3 leaves selectNum at 1, the
                    // last index.
                    if (selectNum >= options.Length)
                    {
                        selectNum = options.Length - 1;
                    }
                }

			}
		}
	}
}
