using UnityEngine;

using DORNEMEX;
using DORNEMEX.Input;
using System;

namespace DORNEMEX.UI
{
/// <summary>
/// Checks player 0's UI directions once per frame and raises one event for each direction hit.
/// Several directions can fire in the same frame, in the order up, right, down, left.
/// </summary>
public class UIW_MenuJoystick : MonoBehaviour
{
	public event Action e_onJoystickUp;
	public event Action e_onJoystickDown;
	public event Action e_onJoystickLeft;
	public event Action e_onJoystickRight;
	
    void Update()
	{
		//Add the support for each joystick on the main menu
		if (Application.isPlaying)
		{
			IPlayerControls playerControls = InputSys.Global().GetPlayerControls(0);
			
			//check up on the pad
			if(playerControls.ButtonHit( GameDigitalControlType.UI_UP ))
			{
				if(e_onJoystickUp!=null)
					e_onJoystickUp();
			}
            //check right on the pad
			if(playerControls.ButtonHit( GameDigitalControlType.UI_RIGHT ))
			{
				if(e_onJoystickRight!=null)
					e_onJoystickRight();
			}
            //check down on the pad
			if(playerControls.ButtonHit( GameDigitalControlType.UI_DOWN ))
			{
				if(e_onJoystickDown!=null)
					e_onJoystickDown();
			}
            //check left on the pad
			if(playerControls.ButtonHit( GameDigitalControlType.UI_LEFT ))
			{
				if(e_onJoystickLeft!=null)
					e_onJoystickLeft();
			}
		}
	}
}
}
