using System.Collections.Generic;
using DORNEMEX.Input;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// A gamepad in a player's hand: the buttons held are reported as the device state the input
	/// system polls each frame.
	/// </summary>
	sealed class Pad : IMGIInputDevice
	{
		readonly HashSet<ControllerDigitalControlType> m_held = new HashSet<ControllerDigitalControlType>();

		public void Hold(ControllerDigitalControlType b, bool down)
		{
			if (down) m_held.Add(b); else m_held.Remove(b);
		}

		string IMGIInputDevice.GetName() { return "test pad"; }
		void IMGIInputDevice.GetState(ref VirtualControllerState s) { foreach (var b in m_held) s.SetButton(b, true); }
		bool IMGIInputDevice.IsPrimaryDevice() { return true; }
		void IMGIInputDevice.SetForceFeedback(float force) { }
		void IMGIInputDevice.SetRumble(float rumble1, float rumble2) { }
		bool IMGIInputDevice.DoesPersistAssociation() { return false; }
		bool IMGIInputDevice.IsWheel() { return false; }
		float IMGIInputDevice.GetWheelSteeringRange() { return 0f; }
		void IMGIInputDevice.NotifyExtraData(DORNEMEXDeviceExtraData d) { }
		IMGIXboxOneController IMGIInputDevice.GetXboxOneController() { return null; }
	}
}
