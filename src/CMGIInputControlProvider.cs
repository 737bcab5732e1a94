/*
 * GetControl tries ANALOG first and then DIGITAL, and wraps the match with the controller index in
 * a new Control. Each read goes back through the input system to that controller's state at the
 * moment of the call, so a Control stores no input values of its own.
 */
using System.Collections.Generic;
using DORNEMEX.Input;
using NHostData;

/// <summary>
/// Gives the physics library the players' driving controls: each physics control type reads one
/// game control of the player's controller state. Types with no game control give no control.
/// </summary>
public class CMGIInputControlProvider : IControlProvider
{
	/// <summary>
	/// Because GetControl checks this table first, a ControlType listed here and in DIGITAL would
	/// always be treated as analog.
	/// </summary>
	static readonly Dictionary<ControlType, GameAnalogControlType> ANALOG = new Dictionary<ControlType, GameAnalogControlType>
	{
		{ ControlType.CT_STEER_LEFT, GameAnalogControlType.STEER_LEFT },
		{ ControlType.CT_STEER_RIGHT, GameAnalogControlType.STEER_RIGHT },
		{ ControlType.CT_THROTTLE, GameAnalogControlType.THROTTLE },
		{ ControlType.CT_BRAKING, GameAnalogControlType.BRAKE },
		{ ControlType.CT_CLUTCH, GameAnalogControlType.CLUTCH },
		{ ControlType.CT_LOOK_LEFT, GameAnalogControlType.LOOK_LEFT },
		{ ControlType.CT_LOOK_RIGHT, GameAnalogControlType.LOOK_RIGHT },
	};

	/// <summary>
	/// This table is consulted only after ANALOG misses. Its entries are read as buttons through
	/// GetButton.
	/// </summary>
	static readonly Dictionary<ControlType, GameDigitalControlType> DIGITAL = new Dictionary<ControlType, GameDigitalControlType>
	{
		{ ControlType.__CT_VIEW, GameDigitalControlType.CHANGE_VIEW },
		{ ControlType.__CT_RACE_INFO, GameDigitalControlType.RACE_INFO },
		{ ControlType.__CT_CAR_INFO, GameDigitalControlType.CAR_INFO },
		{ ControlType.CT_DIG_THROTTLE, GameDigitalControlType.DIG_THROTTLE },
		{ ControlType.CT_DIG_BRAKING, GameDigitalControlType.DIG_BRAKE },
		{ ControlType.CT_MIRROR_CONTROL, GameDigitalControlType.TOGGLE_MIRROR },
		{ ControlType.CT_UPSHIFT, GameDigitalControlType.SHIFT_UP },
		{ ControlType.CT_DOWNSHIFT, GameDigitalControlType.SHIFT_DOWN },
		{ ControlType.CT_HELP, GameDigitalControlType.HELP },
		{ ControlType.CT_FREE_GEAR_1, GameDigitalControlType.FREE_SHIFT_1 },
		{ ControlType.CT_FREE_GEAR_2, GameDigitalControlType.FREE_SHIFT_2 },
		{ ControlType.CT_FREE_GEAR_3, GameDigitalControlType.FREE_SHIFT_3 },
		{ ControlType.CT_FREE_GEAR_4, GameDigitalControlType.FREE_SHIFT_4 },
		{ ControlType.CT_FREE_GEAR_5, GameDigitalControlType.FREE_SHIFT_5 },
		{ ControlType.CT_FREE_GEAR_6, GameDigitalControlType.FREE_SHIFT_6 },
		{ ControlType.CT_FREE_REVERSE, GameDigitalControlType.FREE_SHIFT_R },
	};

	class Control : IControl
	{
		/// <summary>
		/// The index is passed unchanged to GetPlayerControls on every read.
		/// </summary>
		public int controller_idx;
		/// <summary>
		/// Selects which of the two type fields is meaningful; the other keeps its enum default.
		/// </summary>
		public bool digital;
		public GameAnalogControlType analog_type;
		public GameDigitalControlType digital_type;

		/// <summary>
		/// The player controls are looked up on each call rather than cached, so every read and
		/// presence check uses whatever the input system holds for controller_idx at that time.
		/// </summary>
		IPlayerControls pc() { return DORNEMEX.InputSys.Global().GetPlayerControls(controller_idx); }

		bool IControl.IsDigital() { return digital; }
		// The library picks ReadAnalog or ReadDigital by IsDigital (IControl).
		float IControl.ReadAnalog() { return pc().GetGameControllerState().GetAnalog(analog_type); }
		bool IControl.ReadDigital() { return pc().GetGameControllerState().GetButton(digital_type); }
		/// <summary>
		/// Reports whether a primary device is attached; ReadAnalog and ReadDigital do not check
		/// this themselves.
		/// </summary>
		bool IControl.IsPresent() { return pc().HasPrimaryDevice(); }
	}

	IControl IControlProvider.GetControl(ControlType control_type, int controller_idx)
	{
		GameAnalogControlType a;
		GameDigitalControlType d;
		// For example, CT_THROTTLE on controller 1 gives an analog Control reading THROTTLE, while
		// CT_DIG_THROTTLE falls through to the digital branch.
		if (ANALOG.TryGetValue(control_type, out a)) return new Control { controller_idx = controller_idx, analog_type = a };
		if (DIGITAL.TryGetValue(control_type, out d)) return new Control { controller_idx = controller_idx, digital = true, digital_type = d };
		// A type in neither table gets null.
		return null;
	}
}
