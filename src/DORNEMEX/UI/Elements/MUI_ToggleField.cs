/*
 * A two-state on/off element shown by recoloring two images. On makes the on image green and the
 * off image black; off makes the off image red and the on image black. SetValue stores the flag,
 * writes it as the element value and raises the interaction event on every call, including the
 * initial true set in Element_Start. Joystick left sets on and right sets off, only while the list
 * wrapper two levels up is the selected item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MUI_ToggleField : ABoolElement
    {        
        [HideInInspector]
        [SerializeField]
        Image
            m_on_image, 
            m_off_image;

        UnityEngine.UI.Selectable m_selectable { get; set; }

        /// <summary>
        /// Starts true, and Element_Start sets true again through SetValue.
        /// </summary>
        bool m_toggle_value = true;
                
        protected override void Element_Start()
        {
            // GetComponent returns null when no Selectable is on this object.
            m_selectable = GetComponent<UnityEngine.UI.Selectable>();
            SetValue(true);            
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

        void OnDestroy()
        {
            if (m_menu_joystick != null)
            {
                m_menu_joystick.e_onJoystickLeft -= JoystickLeft;
                m_menu_joystick.e_onJoystickRight -= JoystickRight;
            }
        }

        public void SetValue(bool value)
        {            
            m_toggle_value = value;
            SetElementValue(m_toggle_value);
            // Raised even when the value does not change, for example on repeated joystick presses
            // in the same direction.
            OnInteractionEvent();

            if(m_toggle_value)
            {
                m_on_image.color = Color.green;
                m_off_image.color = Color.black;
            }
            else
            {
                m_off_image.color = Color.red;
                m_on_image.color = Color.black;
            }
        }

        void Update()
        {
        }


        void JoystickLeft()
        {
            if (DORNEMEX.Types.BaseSingleton<DORNEMEX.UI.UIScreenHistory>.Instance.SelectionStorageGetSelected() != null)
            {
                // Assumes the toggle sits two levels below its list wrapper; otherwise the
                // joystick input is ignored.
                MUI_VerticalListWrapper scrollListWrapper = gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent<MUI_VerticalListWrapper>();

                if (scrollListWrapper != null && scrollListWrapper.GetSelectionID() == DORNEMEX.Types.BaseSingleton<DORNEMEX.UI.UIScreenHistory>.Instance.SelectionStorageGetSelected())
                {
                    SetValue(true);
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
                    SetValue(false);
                }
            }
        }
    }
}
