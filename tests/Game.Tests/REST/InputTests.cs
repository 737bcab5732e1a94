using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;
using UnityEngine;
using Xunit;

namespace Game.Tests.REST
{
	/// <summary>
	/// A PC controller manager begun as the Steam platform begins it, on top of a game session; its
	/// virtual controllers leave the input system again on Dispose.
	/// </summary>
	class PcInput : GameSession
	{
		public readonly PCControllerManager manager = new PCControllerManager();
		readonly bool m_ui_enabled;
		readonly float m_time_scale;

		public PcInput()
		{
			// Input is read on the fixed steps of running time, with the UI accepting it.
			m_ui_enabled = InputSys.Global().IsUIEnabled();
			m_time_scale = Time.timeScale;
			InputSys.Global().SetUIEnabled(true);
			Time.timeScale = 1f;
			InputSys.Global().SetUpdateMode(InputSystemUpdateModeType.UI);
			manager.Begin();
		}

		public IVirtualPCController Player(int idx) { return manager.GetVirtualController(idx); }

		/// <summary>Runs a mapping prompt as the map-button popup does, pressing the key once it waits.</summary>
		public static void Press(IEnumerator prompt, KeyCode key)
		{
			Assert.True(prompt.MoveNext());
			Input.SetKey(key, true);
			for (int i = 0; i < 10 && prompt.MoveNext(); i++) { }
			Input.SetKey(key, false);
		}

		public override void Dispose()
		{
			for (int i = 0; i < 2; i++)
				InputSys.Global().DeregisterDevice((IMGIInputDevice)manager.GetVirtualController(i));
			InputSys.Global().SetUpdateMode(InputSystemUpdateModeType.AT_TRACK);
			InputSys.Global().SetUIEnabled(m_ui_enabled);
			Time.timeScale = m_time_scale;
			base.Dispose();
		}
	}

	public class InputTests
	{
		static List<IInputMapping<ControllerDigitalControlType>> mapped(IVirtualPCController vcon, ControllerDigitalControlType c)
		{
			return vcon.GetDigitalMappings().Where(m => m.GetVirtualControl() == c).ToList();
		}

		[Fact]
		public void MappingIsSavedAndReadBack()
		{
			using (var pc = new PcInput())
			{
				IVirtualPCController vcon = pc.Player(0);
				PcInput.Press(vcon.AddDigitalMapping(ControllerDigitalControlType.DIG_THROTTLE), KeyCode.W);
				var m = Assert.Single(mapped(vcon, ControllerDigitalControlType.DIG_THROTTLE));
				Assert.Equal("W", m.GetControlName());
				Assert.Equal("Keyboard", m.GetControllerName());

				vcon.SaveMappings();
				Assert.True(vcon.HasSavedMappings());
				vcon.ClearDigitalMappingsForControl(ControllerDigitalControlType.DIG_THROTTLE);
				Assert.Empty(mapped(vcon, ControllerDigitalControlType.DIG_THROTTLE));

				vcon.LoadMappings();
				m = Assert.Single(mapped(vcon, ControllerDigitalControlType.DIG_THROTTLE));
				Assert.Equal("W", m.GetControlName());
				// Player 1 has a file of its own, and none was saved for it.
				Assert.False(pc.Player(1).HasSavedMappings());
			}
		}

		[Fact]
		public void MappingAControlAlreadyTaken()
		{
			using (var pc = new PcInput())
			{
				IVirtualPCController vcon = pc.Player(0);
				PcInput.Press(vcon.AddDigitalMapping(ControllerDigitalControlType.DIG_BRAKE), KeyCode.S);
				// The same key again is not a second binding; another key binds beside it.
				PcInput.Press(vcon.AddDigitalMapping(ControllerDigitalControlType.DIG_BRAKE), KeyCode.S);
				Assert.Single(mapped(vcon, ControllerDigitalControlType.DIG_BRAKE));
				PcInput.Press(vcon.AddDigitalMapping(ControllerDigitalControlType.DIG_BRAKE), KeyCode.DownArrow);
				Assert.Equal(new[] { "S", "DownArrow" }, mapped(vcon, ControllerDigitalControlType.DIG_BRAKE).Select(x => x.GetControlName()));
				// A key held when the prompt opens is not taken for the binding.
				Input.SetKey(KeyCode.Space, true);
				PcInput.Press(vcon.AddDigitalMapping(ControllerDigitalControlType.DIG_CLUTCH), KeyCode.C);
				Assert.Equal("C", Assert.Single(mapped(vcon, ControllerDigitalControlType.DIG_CLUTCH)).GetControlName());
			}
		}

		[Fact]
		public void EscapeCancelsTheMappingPrompt()
		{
			using (var pc = new PcInput())
			{
				IVirtualPCController vcon = pc.Player(0);
				PcInput.Press(vcon.AddDigitalMapping(ControllerDigitalControlType.PAUSE), KeyCode.Escape);
				Assert.Empty(mapped(vcon, ControllerDigitalControlType.PAUSE));
			}
		}

		/// <summary>
		/// The physics library sends a car's forces from its first frames, while the controllers
		/// still wait for the pause controller: those forces are dropped.
		/// </summary>
		[Fact]
		public void ForcesSentBeforeTheControllersAreSetUpAreDropped()
		{
			using (new GameSession())
			{
				DORNEMEXRumbleController rumble = DORNEMEXRumbleController.Instance;
				DORNEMEXForceFeedbackController ffb = DORNEMEXForceFeedbackController.Instance;
				try
				{
					rumble.SetRumble(0, 0.5f, 1f, 0.2f, 0f, 0f, 30f);
					ffb.SetForceFeedback(0, 0.5f, 0.2f, 30f);
				}
				finally
				{
					Object.Destroy(rumble.gameObject);
					Object.Destroy(ffb.gameObject);
					EngineLoop.Step();
				}
			}
		}

		[Fact]
		public void PlayerControlsReadTheEngineKeysThroughInputSys()
		{
			using (var pc = new PcInput())
			{
				IVirtualPCController vcon = pc.Player(0);
				PcInput.Press(vcon.AddDigitalMapping(ControllerDigitalControlType.DIG_THROTTLE), KeyCode.UpArrow);
				PcInput.Press(vcon.AddDigitalMapping(ControllerDigitalControlType.UI_ACCEPT), KeyCode.Return);
				vcon.SaveMappings();
				vcon.ResolveActiveDevices();

				IPlayerControls controls = InputSys.Global().GetPlayerControls(0);
				Input.SetKey(KeyCode.UpArrow, true);
				Input.SetKey(KeyCode.Return, true);
				EngineLoop.Step(3);
				float throttle = controls.GetGameControllerState().GetAnalog(GameAnalogControlType.THROTTLE);
				Assert.True(throttle > 0f);
				Assert.True(controls.ButtonDown(GameDigitalControlType.UI_ACCEPT));
				EngineLoop.Step(3);
				// Gamepad throttle eases in toward full.
				Assert.True(controls.GetGameControllerState().GetAnalog(GameAnalogControlType.THROTTLE) > throttle);

				Input.SetKey(KeyCode.UpArrow, false);
				Input.SetKey(KeyCode.Return, false);
				EngineLoop.Step(3);
				Assert.False(controls.ButtonDown(GameDigitalControlType.UI_ACCEPT));
				Assert.Same(controls, InputSys.Global().GetPlayerControls(0));
			}
		}

		[Fact]
		public void ADeadzoneLeavesAReleasedPedalAndACentredStickAtZero()
		{
			using (var pc = new PcInput())
			{
				var ssd2 = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum2Data();
				ssd2.deadzoneSteering = ssd2.deadzoneThrottle = ssd2.deadzoneBrake = 0.2f;
				pc.Player(0).ResolveActiveDevices();
				IPlayerControls controls = InputSys.Global().GetPlayerControls(0);
				EngineLoop.Step(3);
				IGameControllerState gcs = controls.GetGameControllerState();
				Assert.Equal(0f, gcs.GetAnalog(GameAnalogControlType.THROTTLE));
				Assert.Equal(0f, gcs.GetAnalog(GameAnalogControlType.BRAKE));
				Assert.Equal(0f, gcs.GetAnalog(GameAnalogControlType.STEER));
			}
		}
	}
}
