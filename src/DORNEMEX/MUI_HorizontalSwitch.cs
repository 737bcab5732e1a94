/*
 * Drives a left/right option picker inside a vertical menu list. It keeps an index into a
 * serialized array of text/ID pairs, shows the current text in whichever of two Text fields is
 * active, and stores the current ID as the element's int value. Moves come from UI buttons calling
 * LeftArrow/RightArrow, or from joystick events subscribed in DoPostScreenRegister, which only act
 * when this row's list wrapper holds the stored selection. Update calls UpdateData every frame,
 * and UpdateData brings arrow visibility, both text fields and the element value in line with
 * selectNum, so any method that only moves selectNum is shown on the next frame. OnSelect and
 * OnDeselect set the flag that decides whether the arrows are shown at all.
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
			/// With ExecuteInEditMode, Update and so UpdateData also run in the editor, so the
			/// shown text follows the options there too.
			/// </summary>
			[ExecuteInEditMode]
			public class MUI_HorizontalSwitch : AIntElement, IVerticalListToggle
			{
			


				/// <summary>
				/// OnSelect and OnDeselect keep exactly one of this and highlightedTextField
				/// active, and UpdateData writes the same option text into both, so switching
				/// between them never shows a different value.
				/// </summary>
				[HideInInspector]
				public Text 		unhighlightedTextField;
				[HideInInspector]
				public Text 		highlightedTextField;

				/// <summary>
				/// Found by name in Element_Setup: children named ArrowLeft and ArrowRight must
				/// exist, or Find returns null and reading .gameObject throws.
				/// </summary>
				private GameObject left_button;
				private GameObject right_button;
                /// <summary>
                /// Arrow visibility is driven through these components (EnableButton, ForceHide,
                /// DoPressedAnim), not through the raw GameObjects.
                /// </summary>
                private MUI_HorizontalSwitch_AnimatedButton left_button_animated_button;
                private MUI_HorizontalSwitch_AnimatedButton right_button_animated_button;

				/// <summary>
				/// Lower bound applied by SetNumberOfChoices.
				/// </summary>
				private const int 	MIN_SELECTIONS = 2;
				
				/// <summary>
				/// Array order is the order the arrows walk: index 0 is the leftmost choice and the
				/// last index the rightmost.
				/// </summary>
				[HideInInspector]
				public DisplayAndProgramNames[] options;
				
				
				[Serializable]
				public struct DisplayAndProgramNames
				{
					/// <summary>
					/// Text written into both text fields while this entry is current.
					/// </summary>
					public string text;
					/// <summary>
					/// Value passed to SetElementValue while this entry is current; SetID searches
					/// the array by it.
					/// </summary>
					public int ID;
				}




				/// <summary>
				/// Index into options, clamped to 0..options.Length-1 by the arrows and
				/// SetNumberOfChoices; every read indexes options with it directly, so options must
				/// not be empty.
				/// </summary>
				private int 		selectNum;
				/// <summary>
				/// Set by OnSelect and cleared by OnDeselect; UpdateData reads it every frame to
				/// choose between placing arrows by position and force-hiding both.
				/// </summary>
				private bool showButtons;
				UIW_MenuJoystick m_menu_joystick;

				protected override void Element_Awake()
				{
					// OnDeselect runs first so the unhighlighted text is active and showButtons is
					// false; the UpdateData at the end of Element_Setup then force-hides both
					// arrows.
					OnDeselect();
					Element_Setup();
				}

				public override void DoPostScreenRegister ()
				{
					// Searches this object and its ancestors; if no UIW_MenuJoystick is found, the
					// switch only moves through direct arrow calls.
					m_menu_joystick = GetComponentInParent<UIW_MenuJoystick> ();
					if (m_menu_joystick != null)
					{
						m_menu_joystick.e_onJoystickLeft += JoystickLeft;
						m_menu_joystick.e_onJoystickRight += JoystickRight;
					}
				}

				public override void DoPreScreenTransitionOff ()
				{
					// Removing a handler that is not subscribed does nothing for C# events, so
					// OnDestroy repeating this after a screen transition does no harm.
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

					// Pushes the current option's ID into the element value before the first
					// refresh; options needs at least one entry here.
					SetElementValue(options[selectNum].ID);

                    this.UpdateData();
				}

				private void OnDestroy()
				{
					if (m_menu_joystick != null)
					{
						m_menu_joystick.e_onJoystickLeft -= JoystickLeft;
						m_menu_joystick.e_onJoystickRight -= JoystickRight;
					}
				}

				private void JoystickLeft()
				{
					// A null stored selection means no list row has focus, so the joystick is
					// ignored.
					if (BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected () != null)
					{
						// Goes two levels up to the list row. The switch only moves when that
						// row's wrapper ID equals the stored selection, so switches in other rows
						// ignore the same joystick event.
						GameObject multiFunctionSelection = this.transform.parent.gameObject.transform.parent.gameObject;
						MUI_VerticalListWrapper wrapper = multiFunctionSelection.GetComponent<MUI_VerticalListWrapper> ();
						if (wrapper != null && wrapper.GetSelectionID () == BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected ())
					    {
                            LeftArrow();
                            // Played after LeftArrow even when LeftArrow was already at the first
                            // entry and only bonked.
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

				/// <summary>
				/// Runs the full refresh every frame; see UpdateData.
				/// </summary>
				private void Update()
				{
                    this.UpdateData();
				}

                /// <summary>
                /// Arrows are not touched here; they appear on the next UpdateData, which now sees
                /// showButtons true.
                /// </summary>
                public void OnSelect()
                {
                    showButtons = true;
               
                    if (unhighlightedTextField.gameObject.activeSelf)
                    {
                        unhighlightedTextField.gameObject.SetActive(false);
                    }
                    if (!highlightedTextField.gameObject.activeSelf)
                    {
                        highlightedTextField.gameObject.SetActive(true);
                    }

                }

                public void OnDeselect()
                {
                    showButtons = false;
                    if (!unhighlightedTextField.gameObject.activeSelf)
                    {
                        unhighlightedTextField.gameObject.SetActive(true);
                    }
                    if (highlightedTextField.gameObject.activeSelf)
                    {
                        highlightedTextField.gameObject.SetActive(false);
                    }
                }




                /// <summary>
                /// Selects the first option whose ID equals idValue and refreshes at once. An
                /// unknown ID leaves the selection and display unchanged, and with duplicate IDs
                /// the lowest index wins.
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

				//sets the text we want to display for our selection.
				public void UpdateData()
				{
                    // Example with 3 options: at index 0 the left arrow is disabled and the right
                    // enabled; at 1 both are enabled; at 2 the left is enabled and the right
                    // disabled.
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
                        // An unfocused row drops both arrows at once, with no exit animation.
                        this.left_button_animated_button.ForceHide();
                        this.right_button_animated_button.ForceHide();
                    }

                    // Only written when different; both fields end up showing
                    // options[selectNum].text.
                    if (unhighlightedTextField.text != options[selectNum].text)
                    {
                        unhighlightedTextField.text = options[selectNum].text;
                    }

                    if (highlightedTextField.text != options[selectNum].text)
                    {
                        highlightedTextField.text = options[selectNum].text;
                    }

                    // Catches changes to selectNum made without a SetElementValue call, such as
                    // SetID or the clamp in SetNumberOfChoices.
                    if(this.GetElementValue() != this.options[selectNum].ID)
                    {
                        SetElementValue(this.options[selectNum].ID);
                    }
				}

				//if we hit one of the arrows.
				public void RightArrow()
				{
					// Increments first and undoes it at the end. With 3 options and selectNum 2,
					// it becomes 3, is clamped back to 2 and plays the bonk sound without raising
					// an interaction event.
					selectNum++;
					if (selectNum >= options.Length)
					{
						selectNum = options.Length - 1;
						UISoundPlayer.PlayBonk();
					}
					else
					{
						// The value and the interaction event are raised here; arrow visibility
						// catches up in the next UpdateData.
						SetElementValue(this.options[selectNum].ID);
						OnInteractionEvent();
						UISoundPlayer.PlaySelect();
					}
				}

				//if we hit one of the arrows.
				public void LeftArrow()
				{
					// Mirror of RightArrow: from index 0 it goes to -1, is reset to 0 and bonks.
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
                /// Resizes options and keeps existing entries. New entries have null text and ID 0.
                /// selectNum is clamped to the new last index when the options shrink below it.
                /// </summary>
                public void SetNumberOfChoices(int numChoices)
                {
                    // Example: a request for 1 choice yields 2 entries.
                    if (numChoices < MIN_SELECTIONS)
                    {
                        numChoices = MIN_SELECTIONS;
                    }
                    
                    if (numChoices != options.Length)
                    {
                        System.Array.Resize<DisplayAndProgramNames>(ref options, numChoices);
                    }

                    // Example: selectNum 4 with options shrunk to 3 becomes 2. The element value
                    // is not set here; UpdateData syncs it on the next frame.
                    if (selectNum >= options.Length)
                    {
                        selectNum = options.Length - 1;
                    }
                }

                //Getting the actual button (not including extra space for text).
                private GameObject get_actual_button_bar()
                {
                    // Unity's overloaded == reports a destroyed component as null, so this returns
                    // null instead of touching a destroyed transform.
                    if (this == null)
                    {
                        return null;
                    }

                    Transform t = this.transform.parent;
                    if (t == null)
                    {
                        return null;
                    }

                    // The same grandparent that JoystickLeft and JoystickRight read the list
                    // wrapper from; null is returned if any level is missing.
                    Transform button_on_the_list = t.transform.parent;
                    if (button_on_the_list == null)
                    {
                        return null;
                    }

                    return button_on_the_list.gameObject;
                }
			}
		}
	}
}
