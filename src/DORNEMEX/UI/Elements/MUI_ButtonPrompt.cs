/*
 * Prompt showing a controller button icon with text; it also runs in edit mode so inspector edits
 * show up. Its value is either a custom string or "BUTTON_PROMPT_" plus the button's enum name. In
 * play mode, a press of that button raises the interaction, unless the prompt is hidden or not
 * listening. Hiding zeroes the alpha and removes the prompt from layout. Backgrounding either
 * stops listening or deactivates the object.
 */
using UnityEngine;
using DORNEMEX.Input;

namespace DORNEMEX.UI.Elements
{
	[ExecuteInEditMode]
	public class MUI_ButtonPrompt : AButtonElement, IButtonPromptElement
	{
        public CONTROLLER_BUTTONS buttonPromptButton;
		bool hidden;
		public bool dontListenToController;

        public bool hasCustomValue;
        public string customValue;

        public bool stayVisibleWhenDisabled;

        public string buttonPromptText = "New Prompt";

		#region ValueReferences

		[HideInInspector] public MUI_ButtonPromptImage myButtonImage;
		[HideInInspector] public UnityEngine.UI.Text myTextField;
		[HideInInspector] public UnityEngine.UI.Text myShadowTextField;
		[HideInInspector] public UnityEngine.UI.Image myImage;
		[HideInInspector] public UnityEngine.UI.LayoutElement myLayoutElement;

		#endregion ValueReferences

		/// <summary>
		/// For a button member named A, the value is "BUTTON_PROMPT_A". It is set without a
		/// selection id.
		/// </summary>
		protected override void Element_Awake()
		{
            if (hasCustomValue)
            {
                SetElementValue(customValue);
            }
            else
            {
                SetElementValue("BUTTON_PROMPT_"+(System.Enum.GetName(typeof(CONTROLLER_BUTTONS), buttonPromptButton)));
            }
		}

		/// <summary>
		/// Pushes the inspector icon and text to the visuals once on start.
		/// </summary>
		protected override void Element_Start()
		{
			UpdateData();
		}

		#region Updates

		void Update()
		{
			// `Update` also runs in the editor because of `ExecuteInEditMode`, so input is polled
			// only in play mode.
			if(Application.isPlaying)
			{
				if(!hidden && !dontListenToController)
				{
                    if (DORNEMEX_ControllerInput.GetButtonDown(this.gameObject, buttonPromptButton))
					{
						OnInteractionEvent();
					}
				}
			}
		}

        /// <summary>
        /// With `stayVisibleWhenDisabled` the prompt stays shown but ignores input; otherwise the
        /// whole object is deactivated.
        /// </summary>
        public override void SetInputDisabled(bool in_background)
		{
            if (stayVisibleWhenDisabled)
			{
				dontListenToController = in_background;
			}
			else
			{
				gameObject.SetActive(!in_background);
			}
		}

		/// <summary>
		/// Hides by alpha rather than deactivating, keeping RGB. `ignoreLayout` removes the prompt
		/// from its layout group while hidden.
		/// </summary>
		public void SetHidden(bool hide)
		{
			hidden = hide;

			if(hidden)
			{
				myImage.color = new Color(myImage.color.r,  myImage.color.g,  myImage.color.b,  0);
				myTextField.color = new Color(myTextField.color.r,  myTextField.color.g,  myTextField.color.b,  0);
				myShadowTextField.color = new Color(myShadowTextField.color.r,  myShadowTextField.color.g,  myShadowTextField.color.b,  0);
				myLayoutElement.ignoreLayout = true;
			}
			else
			{
				myImage.color = new Color(myImage.color.r,  myImage.color.g,  myImage.color.b,  1);
				myTextField.color = new Color(myTextField.color.r,  myTextField.color.g,  myTextField.color.b,  1);
				myShadowTextField.color = new Color(myShadowTextField.color.r,  myShadowTextField.color.g,  myShadowTextField.color.b,  1);
				myLayoutElement.ignoreLayout = false;
			}
		}

		/// <summary>
		/// Each text field is assigned only when its text differs.
		/// </summary>
		public void SetButtonPromptText(string newText)
		{
			buttonPromptText = newText;
			if(myTextField.text != buttonPromptText)
			{
				myTextField.text = buttonPromptText;
			}
			if(myShadowTextField.text != buttonPromptText)
			{
				myShadowTextField.text = buttonPromptText;
			}
		}

		/// <summary>
		/// The enum's integer value is used as the index into the prompt image library.
		/// </summary>
		public void UpdateData()
		{
            myButtonImage.SetImageNum((int)buttonPromptButton);
			SetButtonPromptText(buttonPromptText);
		}

		public bool IsHidden()
		{
			return hidden;
		}

		#endregion Updates
	}
}
