/*
 * A left/right selector that steps through a list of text labels, each paired with an int ID that
 * becomes the element value. selectNum indexes options; the arrow methods and joystick events move
 * it by one, clamping at either end with a bonk sound. UpdateData runs every frame from Update,
 * which ExecuteInEditMode also runs in the editor. It hides the arrow at an end of the list and
 * keeps the text and element value matched to the current option. Element_Setup finds the arrow
 * children by name. The options list can be rebuilt at run time with ClearOptions and AddOption.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace DORNEMEX.UI.Elements
{
    [ExecuteInEditMode]
    public class MUI_TitleSwitch : AIntElement, IVerticalListToggle
    {        
        [System.Serializable]
        public struct DisplayAndProgramNames
        {
            /// <summary>
            /// The text is what the TextField shows; the ID is what the element value takes.
            /// </summary>
            public string text;
            public int ID;
        }

        [SerializeField]
        Text TextField = null;        

        [SerializeField]
        List<DisplayAndProgramNames> options = new List<DisplayAndProgramNames>();
        
        GameObject left_button;
        GameObject right_button;
        MUI_HorizontalSwitch_AnimatedButton left_button_animated_button;
        MUI_HorizontalSwitch_AnimatedButton right_button_animated_button;

        /// <summary>
        /// Index into options; it starts at the first entry.
        /// </summary>
        int selectNum = 0;

        protected override void Element_Awake()
        {
            // Sets showButtons before setup, and OnDeselect leaves it set, so the arrows are
            // managed by UpdateData from awake on.
            OnSelect();
            Element_Setup();
        }

        UIW_MenuJoystick m_menu_joystick;
        public override void DoPostScreenRegister()
        {
            m_menu_joystick = GetComponentInParent<UIW_MenuJoystick>();
            if (m_menu_joystick != null)
            {
                m_menu_joystick.e_onJoystickLeft += JoystickLeft;
                m_menu_joystick.e_onJoystickRight += JoystickRight;
            }
        }

        /// <summary>
        /// Unsubscribes when the screen transitions off rather than on destroy, so a switch stops
        /// reacting once its screen leaves.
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
            // Children named ArrowLeft and ArrowRight must exist; Find returns null otherwise and
            // reading gameObject then throws.
            left_button = this.transform.Find("ArrowLeft").gameObject;
            right_button = this.transform.Find("ArrowRight").gameObject;

            left_button_animated_button = left_button.GetComponent<MUI_HorizontalSwitch_AnimatedButton>();
            right_button_animated_button = right_button.GetComponent<MUI_HorizontalSwitch_AnimatedButton>();

            // Indexes options at selectNum, so options must hold at least one entry at awake.
            SetElementValue(this.options[selectNum].ID);
            UpdateData();
        }

        void OnDestroy()
        {            
        }

        void JoystickLeft()
        {
            // Unlike the slider and toggle, there is no wrapper check here; the switch reacts
            // whenever the stored selection is non-null.
            if (DORNEMEX.Types.BaseSingleton<DORNEMEX.UI.UIScreenHistory>.Instance.SelectionStorageGetSelected() != null)
            {
                LeftArrow();
                left_button_animated_button.DoPressedAnim();
            }
        }

        void JoystickRight()
        {
            if (DORNEMEX.Types.BaseSingleton<DORNEMEX.UI.UIScreenHistory>.Instance.SelectionStorageGetSelected() != null)
            {
                RightArrow();
                right_button_animated_button.DoPressedAnim();
            }
        }

        void Update()
        {
            UpdateData();
        }

        bool showButtons = false;

        #region MUI_ListElement methods
        public void OnSelect()
        {
            showButtons = true;
        }

        public void OnDeselect()
        {
        }
        #endregion
        /// <summary>
        /// An ID not found in options leaves selectNum unchanged; on a match, UpdateData pushes the
        /// new text and value.
        /// </summary>
        public void SetID(int idValue)
        {
            bool success = false;
            for( int i = 0; i < this.options.Count; ++i )
            {
                if( this.options[i].ID == idValue )
                {
                    this.selectNum = i;
                    success = true;
                    break;
                }
            }
            if( success == false )
            {
                return;
            }

            UpdateData();
        }

        /// <summary>
        /// selectNum is not reset, and UpdateData skips the text and value while selectNum is out
        /// of range for the new list.
        /// </summary>
        public void ClearOptions()
        {
            options.Clear();
        }

        /// <summary>
        /// Duplicate IDs are accepted; SetID picks the first match.
        /// </summary>
        public void AddOption(string titleName, int idValue)
        {
            MUI_TitleSwitch.DisplayAndProgramNames displayAndProgramName;
            displayAndProgramName.text = titleName;
            displayAndProgramName.ID = idValue;
            this.options.Add(displayAndProgramName);
        }

        public void UpdateData()
        {            
            if( this.showButtons == true )
            {
                // Example with 3 options: at selectNum 0 the left arrow is disabled and the right
                // one enabled, and at selectNum 2 the right arrow is disabled.
                if (this.selectNum <= 0)
                {
                    // Checking activeSelf first means EnableButton is called only on a change, not
                    // every frame.
                    if (left_button_animated_button.gameObject.activeSelf)
                    {
                        left_button_animated_button.EnableButton(false);
                    }
                }
                else
                {
                    if (!left_button_animated_button.gameObject.activeSelf)
                    {
                        left_button_animated_button.EnableButton(true);
                    }
                }

                // With an empty list Count-1 is -1, so the right arrow is disabled as well.
                if ( this.selectNum >= options.Count-1)
                {
                    if (right_button_animated_button.gameObject.activeSelf)
                    {
                        right_button_animated_button.EnableButton(false);
                    }
                }
                else
                {
                    if (!right_button_animated_button.gameObject.activeSelf)
                    {
                        right_button_animated_button.EnableButton(true);
                    }
                }
            }
            else
            {
                left_button_animated_button.ForceHide();
                right_button_animated_button.ForceHide();
            }

            // The bounds check keeps an empty or shrunken list from throwing here.
            if(this.selectNum >= 0 && this.selectNum < this.options.Count)
            {
                if(this.TextField.text != this.options[this.selectNum].text)
                {
                    this.TextField.text = this.options[this.selectNum].text;
                }

                // Writes the element value only when it differs from the current option's ID.
                if(this.GetElementValue() != this.options[this.selectNum].ID)
                {
                    this.SetElementValue(this.options[this.selectNum].ID);
                }
            }
        }

        //for this class, these change the ID value that gets associated with this element

        public void RightArrow()
        {
            // Example: at the last index 2 of 3 options the increment gives 3, which is clamped
            // back to 2 with a bonk sound, and no value is set and no event is raised.
            this.selectNum++;
            if (this.selectNum >= options.Count)
            {
                this.selectNum = options.Count - 1;
                UISoundPlayer.PlayBonk();
            }
            else
            {
                SetElementValue(this.options[this.selectNum].ID);
                OnInteractionEvent();
                UISoundPlayer.PlayAction();
            }            
        }

        public void LeftArrow()
        {
            // Same as RightArrow in the other direction, clamped at index 0.
            this.selectNum--;
            if( this.selectNum < 0 )
            {
                this.selectNum = 0;
                UISoundPlayer.PlayBonk();
            }
            else
            {
                SetElementValue(this.options[this.selectNum].ID);
                OnInteractionEvent();
                UISoundPlayer.PlayAction();
            }            
        }
    }
}
