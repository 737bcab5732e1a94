/*
 * A horizontal slider that holds a float between minAmt and maxAmt and steps it by changeAmt
 * through LeftArrow and RightArrow. UpdateData runs every frame from Update. It clamps the value,
 * places both handle images along travelPath's width and writes the value as the element value.
 * Joystick left and right events from a parent UIW_MenuJoystick step the value only while the list
 * wrapper two levels up is the selected item. Selection swaps between the highlighted and
 * unhighlighted bar and handle images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{    
    public class MUI_Slider: AFloatElement, IVerticalListToggle
    {
        /// <summary>
        /// Its width is the full distance the handle can travel from the left end.
        /// </summary>
        public RectTransform travelPath;
        public Image handleImage, barImage, handleUnhighlightImage, barUnhighlightImage;

        /// <summary>
        /// Hidden in the inspector but public; SetID and the arrow methods write it and UpdateData
        /// clamps it.
        /// </summary>
        [HideInInspector] public float selectedAmt;
        /// <summary>
        /// Defaults: minAmt 0, maxAmt 100, changeAmt 10; maxAmt must differ from minAmt, since
        /// UpdateData divides by their difference.
        /// </summary>
        public float minAmt, maxAmt = 100, changeAmt = 10;

        protected override void Element_Awake()
        {
            // Starts in the unhighlighted look until the list selects it.
            OnDeselect();
        }

        UIW_MenuJoystick m_menu_joystick;
        public override void DoPostScreenRegister()
        {
            // Subscribes once the screen has registered its elements; OnDestroy removes the same
            // handlers.
            m_menu_joystick = GetComponentInParent<UIW_MenuJoystick>();
            if (m_menu_joystick != null)
            {
                m_menu_joystick.e_onJoystickLeft += JoystickLeft;
                m_menu_joystick.e_onJoystickRight += JoystickRight;
            }
        }
        protected override void Element_Start()
        {
            SetElementValue(selectedAmt);
            UpdateData();
        }

        void OnDestroy()
        {
            if (m_menu_joystick != null)
            {
                m_menu_joystick.e_onJoystickLeft -= JoystickLeft;
                m_menu_joystick.e_onJoystickRight -= JoystickRight;
            }
        }

        void JoystickLeft()
        {
            if (DORNEMEX.Types.BaseSingleton<DORNEMEX.UI.UIScreenHistory>.Instance.SelectionStorageGetSelected() != null)
            {
                // Assumes the slider sits two levels below its list wrapper; without a wrapper
                // there the joystick input is ignored.
                MUI_VerticalListWrapper scrollListWrapper = gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent<MUI_VerticalListWrapper>();

                // Compares the wrapper's selection id with the stored selection, so only the
                // focused row reacts to the joystick.
                if (scrollListWrapper != null && scrollListWrapper.GetSelectionID() == DORNEMEX.Types.BaseSingleton<DORNEMEX.UI.UIScreenHistory>.Instance.SelectionStorageGetSelected())
                {
                    LeftArrow();
                }
            }
        }

        void JoystickRight()
        {
            if (DORNEMEX.Types.BaseSingleton<DORNEMEX.UI.UIScreenHistory>.Instance.SelectionStorageGetSelected() != null)
            {
                MUI_VerticalListWrapper scrollListWrapper = gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent<MUI_VerticalListWrapper>();

                if (scrollListWrapper != null && scrollListWrapper.GetSelectionID() == DORNEMEX.Types.BaseSingleton<DORNEMEX.UI.UIScreenHistory>.Instance.SelectionStorageGetSelected())
                {
                    RightArrow();
                }
            }
        }
        
        void Update()
        {
            UpdateData();
        }

        #region MUI_ListElement methods
        public void OnSelect()
        {
            handleImage.gameObject.SetActive(true);
            barImage.gameObject.SetActive(true);

            handleUnhighlightImage.gameObject.SetActive(false);
            barUnhighlightImage.gameObject.SetActive(false);
        }

        public void OnDeselect()
        {
            handleImage.gameObject.SetActive(false);
            barImage.gameObject.SetActive(false);

            handleUnhighlightImage.gameObject.SetActive(true);
            barUnhighlightImage.gameObject.SetActive(true);
        }
        #endregion

        public void SetOnSelect(System.Action<float> on_select_handler)
        {
            // Each call adds the handler again, so calling twice registers it twice.
            e_onSelected += on_select_handler;
        }

        /// <summary>
        /// The int is stored as a float and clamped by UpdateData.
        /// </summary>
        public void SetID(int amt)
        {
            selectedAmt = amt;
            UpdateData();
        }

        public void UpdateData()
        {

            // Clamps the value before it is mapped to a position.
            if (selectedAmt <= minAmt) { selectedAmt = minAmt; }
            if (selectedAmt >= maxAmt) { selectedAmt = maxAmt; }

            // Example: minAmt 0, maxAmt 100 and selectedAmt 30 give val 0.3; with a travelPath
            // width of 200 the handle sits at x 60.
            float val = (selectedAmt-minAmt)/(maxAmt-minAmt);

            float x_amt = travelPath.sizeDelta.x*val;

            // Moves the two handles only when the position has changed.
            if (x_amt != handleImage.rectTransform.anchoredPosition.x)
            {
                handleImage.rectTransform.anchoredPosition = new Vector2(x_amt, handleImage.rectTransform.anchoredPosition.y);
                //keep the unhighlighted handle in step with the highlighted one
                handleUnhighlightImage.rectTransform.anchoredPosition = new Vector2(x_amt, handleUnhighlightImage.rectTransform.anchoredPosition.y);
            }

            SetElementValue(selectedAmt);
        }

        public void RightArrow()
        {
            // Example: at 95 with changeAmt 10 the value becomes 105, is clamped to 100 and plays
            // the bonk sound; reaching exactly maxAmt also plays the bonk sound, because the check
            // is >=.
            selectedAmt += changeAmt;
            if (selectedAmt >= maxAmt)
            {
                selectedAmt = maxAmt;
                UISoundPlayer.PlayBonk();
            }
            else
            {
                UISoundPlayer.PlaySelect();
            }

            SetElementValue(selectedAmt);
            // The interaction event is raised even when the value was clamped and did not change.
            OnInteractionEvent();
        }

        public void LeftArrow()
        {
            // Same as RightArrow in the other direction, clamped at minAmt.
            selectedAmt -= changeAmt;
            if (selectedAmt <= minAmt)
            {
                selectedAmt = minAmt;
                UISoundPlayer.PlayBonk();
            }
            else
            {
                UISoundPlayer.PlaySelect();
            }

            SetElementValue(selectedAmt);
            OnInteractionEvent();
        }
    }
}
