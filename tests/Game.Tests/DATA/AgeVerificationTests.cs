/*
 * Drives the options date-of-birth screen through the real window manager, screen factory and
 * screen history, with Return mapped to UI accept on player 0's PC controller. verify starts the
 * screen's handler and registers a BirthdayScreen for it to read the date from. It presses accept
 * until a second handler is stacked, registers a plain FakeScreen for that handler, and presses
 * accept until the screen's coroutine ends. It then returns the saved age-verified flag. The test
 * checks the boundary at exactly the minimum age and one day short of it.
 */
using System;
using System.Collections;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;
using DORNEMEX.UI;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Options_AgeVerification;
using DORNEMEX.Utility.Coroutines;
using Game.Tests.REST;
using Game.Tests.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.DATA
{
	/// <summary>
	/// The date-of-birth screen as its scene would hold it, with one date chosen.
	/// </summary>
	class BirthdayScreen : FakeScreen, IMachScreen
	{
		readonly DateTime m_day;
		public BirthdayScreen(DateTime day) { m_day = day; }
		public new TResult GetValue<TResult>(string return_action)
		{
			// GetYear and GetMonth answer with the date's year and month; any other action gets
			// the day.
			return (TResult)(object)(return_action == "GetYear" ? m_day.Year : return_action == "GetMonth" ? m_day.Month : m_day.Day);
		}
	}

	public class AgeVerificationTests
	{
		/// <summary>
		/// Presses accept, as a player would, until it has been taken.
		/// </summary>
		static void accept(Func<bool> done)
		{
			// At most 20 rounds; each round holds Return for two frames and releases it for two.
			for (int i = 0; i < 20 && !done(); i++)
			{
				Input.SetKey(KeyCode.Return, true);
				EngineLoop.Step(2);
				Input.SetKey(KeyCode.Return, false);
				EngineLoop.Step(2);
			}
			Assert.True(done());
		}

		/// <summary>
		/// Options, date of birth: the date is accepted, then the popup's yes saves it.
		/// </summary>
		static bool verify(DateTime birthday)
		{
			Coroutine screen = DORNEMEXCoroutine.StartCoroutine(MachUIWindowManager.DoScreen(new Options_AgeVerificationHandler()));
			EngineLoop.Step(3);
			MachUIWindowManager.RegisterScreen(new BirthdayScreen(birthday));
			// A count of 2 means a second handler, the popup, now sits above the date screen.
			accept(() => ((ICollection)MachUIWindowManager.Instance.Get("m_screen_handler_stack")).Count == 2);
			MachUIWindowManager.RegisterScreen(new FakeScreen());
			accept(() => !DORNEMEXCoroutine.IsRunning(screen));
			return GSProxy.playerState.GetSettingsData().playerAgeIsVerified;
		}

		[Fact]
		public void DateOfBirth_VerifiesTheAgeFromTheMinimumAgeOn()
		{
			using (var pc = new PcInput())
			{
				var history = new UIScreenHistory();
				var factory = new ScreenFactory();
				var wm = new MachUIWindowManager();
				var attach = new GameObject("UI attach", typeof(UI_Attach));
				attach.GetComponent<UI_Attach>().Set("m_screen_attach_point", attach).Set("m_popup_attach_point", attach);
				try
				{
					IVirtualPCController vcon = pc.Player(0);
					PcInput.Press(vcon.AddDigitalMapping(ControllerDigitalControlType.UI_ACCEPT), KeyCode.Return);
					vcon.ResolveActiveDevices();

					// Born exactly MINIMUM_AGE years ago verifies; born one day later, the player
					// is a day too young and must not verify.
					DateTime birthday = DateTime.Today.AddYears(-AgeGate.MINIMUM_AGE);
					Assert.True(verify(birthday));
					Assert.False(verify(birthday.AddDays(1)));
				}
				finally
				{
					// The two screens and their popups leave before the window manager goes.
					MachUIWindowManager.StartTransitionOffs();
					// Steps up to 50 frames until no handler is still transitioning off or waiting
					// to.
					for (int i = 0; i < 50 && ((ICollection)wm.Get("m_trans_off_handlers")).Count + ((ICollection)wm.Get("m_ready_for_trans_off_handlers")).Count > 0; i++)
						EngineLoop.Step();
					UnityEngine.Object.Destroy(attach);
					// Removes the window manager's private notify_update from MessageRelay's
					// update event before the manager is destroyed, so later frames no longer call
					// into it.
					MessageRelay.Instance.e_OnUpdate -= (Action)Delegate.CreateDelegate(typeof(Action), wm, "notify_update");
					wm.Destroy();
					factory.Destroy();
					history.Destroy();
					EngineLoop.Step();
				}
			}
		}
	}
}
