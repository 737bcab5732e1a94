/*
 * Shows a numeric slider with a fill image and left and right arrows. Its value, fillAmt, moves by
 * changeAmt and is limited to [minAmt, maxAmt]. The value is changed by the arrow methods or by
 * joystick events from a parent UIW_MenuJoystick, which are subscribed after screen registration
 * and removed before the screen transitions off. Update calls UpdateData every frame to limit the
 * value, enable the arrows, write both text fields, set the fill fraction and push the value into
 * the element. OnSelect and OnDeselect swap the highlighted and unhighlighted visuals and decide
 * whether the arrows are shown.
 */
#region

using DORNEMEX;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace DORNEMEX.UI.Elements
{
	[ExecuteInEditMode]
    public class MUI_Fillbar : AIntElement, IVerticalListToggle
	{	        
		[HideInInspector]
		public Text unhighlightedTextField;

        [HideInInspector]
        public Text highlightedTextField;

		private GameObject left_button;
		private GameObject right_button;

		private MUI_HorizontalSwitch_AnimatedButton left_button_animated_button;
		private MUI_HorizontalSwitch_AnimatedButton right_button_animated_button;

		private const int MIN_SELECTIONS = 2;

        [HideInInspector]
        public Image fillBackgroundImage;
        [HideInInspector]
        public Image fillBarImage;

        [HideInInspector]
        public Image fillBackgroundUnhighlightImage;
        [HideInInspector]
        public Image fillBarUnhighlightImage;

        /// <summary>
        /// Element_Start applies the starting value, and later changes show up on the next Update.
        /// </summary>
        [HideInInspector]
        public int fillAmt = 0;
        public int minAmt = 0;
        public int maxAmt = 100;
        public int changeAmt = 10;

		private bool showButtons = false;
        private UIW_MenuJoystick m_menu_joystick;

        protected override void Element_Awake()
        {
            // Starting deselected shows only the unhighlighted visuals and keeps showButtons false
            // until the first selection.
            this.OnDeselect();
        }

        public override void DoPostScreenRegister()
        {
            // If no joystick is found on a parent, only the arrow methods and direct calls change
            // the value.
            m_menu_joystick = GetComponentInParent<UIW_MenuJoystick>();

            if (m_menu_joystick != null)
            {
                // These are paired with the removals in DoPreScreenTransitionOff; without them,
                // the joystick would keep calling this slider after its screen leaves.
                m_menu_joystick.e_onJoystickLeft += this.JoystickLeft;
                m_menu_joystick.e_onJoystickRight += this.JoystickRight;
            }
        }

        public override void DoPreScreenTransitionOff()
        {
            if (m_menu_joystick != null)
            {
                m_menu_joystick.e_onJoystickLeft -= this.JoystickLeft;
                m_menu_joystick.e_onJoystickRight -= this.JoystickRight;
            }
        }
		#region UNITY

		protected override void Element_Start()
		{
            // Children named exactly ArrowLeft and ArrowRight must exist, since .gameObject is
            // read straight from the Find result.
            left_button = transform.Find("ArrowLeft").gameObject;
            right_button = transform.Find("ArrowRight").gameObject;

            left_button_animated_button = left_button.GetComponent<MUI_HorizontalSwitch_AnimatedButton>();
            right_button_animated_button = right_button.GetComponent<MUI_HorizontalSwitch_AnimatedButton>();

            SetElementValue(fillAmt);
            // Calling UpdateData here, before the first Update, makes the arrows and text correct
            // at once.
            this.UpdateData();
		}

		private void OnDestroy()
		{
		}

        private void JoystickLeft()
        {
            // Joystick events reach every subscriber, so a slider acts only when the stored
            // selection is not null and equals the selection ID of the MUI_VerticalListWrapper on
            // its grandparent.
            if (UIScreenHistory.Instance.SelectionStorageGetSelected() != null)
            {
                // The slider is expected to sit two levels below its list wrapper; if the wrapper
                // is missing there, the event is ignored.
                MUI_VerticalListWrapper driver_list = transform.parent.gameObject.transform.parent.gameObject.GetComponent<MUI_VerticalListWrapper>();
                if (driver_list != null && driver_list.GetSelectionID() == UIScreenHistory.Instance.SelectionStorageGetSelected())
                {
                    LeftArrow();
                    left_button_animated_button.DoPressedAnim();
                }
            }
        }

        private void JoystickRight()
        {
            if (UIScreenHistory.Instance.SelectionStorageGetSelected() != null)
            {
                MUI_VerticalListWrapper driver_list = transform.parent.gameObject.transform.parent.gameObject.GetComponent<MUI_VerticalListWrapper>();
                if (driver_list != null && driver_list.GetSelectionID() == UIScreenHistory.Instance.SelectionStorageGetSelected())
                {
                    RightArrow();
                    right_button_animated_button.DoPressedAnim();
                }
            }
        }

        private void Update()
        {
            // Running every frame means changes to fillAmt, minAmt or maxAmt from elsewhere show
            // on the next frame.
            this.UpdateData();
        }

		#endregion

		public void OnSelect()
		{
            showButtons = true;
            unhighlightedTextField.gameObject.SetActive(false);
            highlightedTextField.gameObject.SetActive(true);

            fillBackgroundImage.gameObject.SetActive (true);
            fillBarImage.gameObject.SetActive(true);

            fillBackgroundUnhighlightImage.gameObject.SetActive(false);
            fillBarUnhighlightImage.gameObject.SetActive(false);
		}

		public void OnDeselect()
		{
            showButtons = false;
            unhighlightedTextField.gameObject.SetActive(true);
            highlightedTextField.gameObject.SetActive(false);

            fillBackgroundImage.gameObject.SetActive (false);
            fillBarImage.gameObject.SetActive(false);

            fillBackgroundUnhighlightImage.gameObject.SetActive(true);
            fillBarUnhighlightImage.gameObject.SetActive(true);
		}

		/// <summary>
		/// Sets fillAmt directly and refreshes without raising an interaction event.
		/// </summary>
		public void SetID(int amt) 
		{
            fillAmt = amt;
            this.UpdateData();
		}

		public void UpdateData() 
		{
		    if (showButtons)
		    {
                // Limiting happens only while the slider is selected; a deselected slider shows
                // fillAmt as it is, and its fill fraction can fall outside 0..1.
                if (fillAmt <= minAmt)
                {
                    left_button_animated_button.EnableButton(false);
                    fillAmt = minAmt;
                }
                else
                {
                    left_button_animated_button.EnableButton(true);
                }

                if (fillAmt >= maxAmt)
                {
                    right_button_animated_button.EnableButton(false);
                    fillAmt = maxAmt;
                }
                else
                {
                    right_button_animated_button.EnableButton(true);
                }
            }
            else
		    {
                left_button_animated_button.ForceHide();
                right_button_animated_button.ForceHide();
            }
			unhighlightedTextField.text = fillAmt.ToString();
            highlightedTextField.text = fillAmt.ToString();
            // The fraction is (fillAmt - minAmt) / (maxAmt - minAmt); for example, a range of 0 to
            // 100 with 30 gives 0.3, and 20 to 120 with 70 gives 0.5.
            float tempF = ((float)(fillAmt - minAmt) / (maxAmt - minAmt));
            fillBarImage.fillAmount = tempF;
            fillBarUnhighlightImage.fillAmount = tempF;
            SetElementValue(fillAmt);
		}

		public void RightArrow()
		{
            // Example: 95 plus a step of 10 gives 105, which is limited to 100; the arrow methods
            // raise the interaction event, but SetID does not.
            fillAmt += changeAmt;
            if (fillAmt >= maxAmt)
            {
                fillAmt = maxAmt;
            }

            SetElementValue(fillAmt);
            OnInteractionEvent();
		}

		public void LeftArrow()
		{
            // Example: 5 minus a step of 10 gives -5, which is limited to a minAmt of 0.
            fillAmt -= changeAmt;
            if (fillAmt <= minAmt)
            {
                fillAmt = minAmt;
            }

            SetElementValue(fillAmt);
            OnInteractionEvent();
		}
    };
}
