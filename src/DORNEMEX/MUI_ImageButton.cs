/*
 * A list button that polls its own state every frame. It plays Disabled, Highlighted or Normal on
 * its Animator, depending on the disabled flag and on whether its selection ID equals the one
 * stored in UIScreenHistory, and it fires its interaction when accept is pressed while it is
 * highlighted. OnSelect writes its own ID as the stored selection, which is what makes Update
 * highlight it.
 */
using UnityEngine;
using DORNEMEX.Input;
using DORNEMEX.Types;

namespace DORNEMEX
{
    namespace UI
    {
        namespace Elements
        {
            public class MUI_ImageButton : AIntButtonElement, IListElement
            {
                private bool isSelected;
                private Animator m_anim;
                [SerializeField]
                private UnityEngine.UI.Image m_button_image;
                private bool m_is_disabled;
                [SerializeField]
                private bool m_is_selectable = true;

                protected override void Element_Awake()
                {
                    m_anim = GetComponent<Animator>();
                }

                public void setButtonId(int id)
                {
                    // Sets the int value this button reports through the base class.
                    SetElementValueExplicitly(id);
                }

                public void setButtonImage(Sprite imageSprite)
                {
                    m_button_image.sprite = imageSprite;
                }

                protected override void Element_Start()
	            {
		
	            }

		        private void Update()
		        {
                    // The disabled check comes first, so a disabled button never highlights or
                    // reacts to accept.
                    if (m_is_disabled)
                    {
                        m_anim.Play("Disabled");
                    }
                    else if (this.GetSelectionID() == BaseSingleton<UIScreenHistory>.Instance.SelectionStorageGetSelected())
                    {
                        m_anim.Play("Highlighted");
                        // Accept is only read while this button is highlighted, so only the
                        // selected button in the list fires on a press.
                        if(DORNEMEX_ControllerInput.GetButtonDown(this.gameObject, GameDigitalControlType.UI_ACCEPT))
                        { 
                            OnInteraction();
                        }
                    }
                    else
                    {
                        m_anim.Play("Normal");
                    }
		        }

                public void OnSelect()
                {
                    // A disabled button does not take the stored selection, so focus stays with
                    // the previous element.
                    if (!m_is_disabled)
                    {
					BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetSelected (this.GetSelectionID());
                }
                }

                public void OnDeselect()
                {
                    if (!m_is_disabled)
                    {
                        m_anim.Play("Normal");
                    }
		        }

                public void OnInteraction()
		        {
                    if (!m_is_disabled)
                    {
                        OnInteractionEvent();
                        UISoundPlayer.PlayAction();
                    }
		        }

                public bool IsSelected()
                {
                    return isSelected;
                }

                public void Disable()
                {
                    // Nothing in this class clears the flag, so once called, the button stays
                    // disabled.
                    m_is_disabled = true;
                    m_anim.Play("Disabled");
                }

                /// <summary>
                /// Gives the base class the same disabled state that Update and OnInteraction
                /// check.
                /// </summary>
                protected override bool m_disabled
                {
                    get
                    {
                        return m_is_disabled;
                    }
                }

                #region IListElement implementation

                bool IListElement.IsSelectable()
                {
                    return m_is_selectable;
                }

                #endregion
            }
        }
    }
}
