/*
 * Checks that the window manager gives input only to the top screen and hands input back to the
 * screen below once the top one ends. Each fake handler is started through DoScreen by a helper,
 * which steps the engine loop until the manager has given the handler its screen. The test reads
 * the handler's counters and flags after each step. Boot must run first, and the finally block
 * detaches the manager from the relay and destroys it.
 */
using System.Collections;
using DORNEMEX.Globals;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;
using Xunit;

namespace Game.Tests.UI
{
	[Collection("UI")]
	public class WindowManagerTests
	{
		/// <summary>
		/// All three attach points return the same root, so every UI object gets the same parent.
		/// </summary>
		class Attach : IUIAttachPoint
		{
			readonly GameObject m_root = new GameObject("attach");
			public GameObject GetPopupAttachPoint() { return m_root; }
			public GameObject GetScreenAttachPoint() { return m_root; }
			public GameObject GetScreenDarkenerAttachPoint() { return m_root; }
		}

		class Handler : IMachScreenHandler
		{
			public int inputs;
			public bool done;
			public IMachScreen screen;
			bool m_interruptible = true;
			bool m_off;
			readonly string m_name;
			public Handler(string name) { m_name = name; }
			public void HandleFastTrackExit() { }
			public string GetScreenName() { return m_name; }
			public void Init(IMachScreen s) { screen = s; }
			public IEnumerator TransitionOn() { yield break; }
			/// <summary>
			/// The screen keeps running until the test sets done, which lets the test decide when
			/// it finishes.
			/// </summary>
			public IEnumerator Update() { while (!done) yield return null; }
			public IEnumerator TransitionOff() { m_off = true; yield break; }
			public bool NotifyInput(MachUIInputState input_state) { inputs++; return true; }
			/// <summary>
			/// This only becomes true after the manager has run TransitionOff.
			/// </summary>
			public bool IsReadyForDestruction() { return m_off; }
			public bool ShouldBlockOnTransitionOff() { return true; }
			public bool TransOffWaitsForNextScreen() { return true; }
			public bool IsInterruptible() { return m_interruptible; }
			public void SetInterruptible(bool interruptible) { m_interruptible = interruptible; }
			public IMachScreen GetScreen() { return screen; }
		}

		static void show(Handler handler)
		{
			DORNEMEXCoroutine.StartCoroutine(MachUIWindowManager.DoScreen(handler));
			EngineLoop.Step();
			EngineLoop.Step();
			MachUIWindowManager.RegisterScreen(new FakeScreen());
			// Waits up to five steps for Init to pass in the screen, then takes one more step so
			// the first input arrives, which the callers assert.
			for (int i = 0; i < 5 && handler.screen == null; i++)
			{
				EngineLoop.Step();
			}
			EngineLoop.Step();
		}

		[Fact]
		public void OnlyTheTopScreenGetsInputAndTheOneBelowGetsItBackWhenItLeaves()
		{
			// The manager runs its input and clean-up on the relay's update, once the app is up.
			Game.Tests.CORE.BootTests.Boot();
			var factory = new ScreenFactory();
			var wm = new MachUIWindowManager();
			try
			{
				MachUIWindowManager.SetUIAttachPoint(new Attach());
				var below = new Handler("Game.Tests.UI.Below");
				var top = new Handler("Game.Tests.UI.Top");

				show(below);
				Assert.NotNull(below.screen);
				int below_inputs = below.inputs;
				Assert.True(below_inputs > 0);

				show(top);
				Assert.NotNull(top.screen);
				Assert.NotSame(below.screen, top.screen);
				Assert.True(top.inputs > 0);
				// Since the count is unchanged, the lower screen got no input while the top one
				// ran.
				Assert.Equal(below_inputs, below.inputs);
				// The screen underneath may not be interrupted while another runs over it.
				Assert.False(below.IsInterruptible());

				top.done = true;
				EngineLoop.Step();
				EngineLoop.Step();
				Assert.True(below.IsInterruptible());
				int top_inputs = top.inputs;
				EngineLoop.Step();
				Assert.True(below.inputs > below_inputs);
				Assert.Equal(top_inputs, top.inputs);

				// The finished screen leaves once the next one asks for the exits.
				Assert.False(top.IsReadyForDestruction());
				MachUIWindowManager.StartTransitionOffs();
				EngineLoop.Step();
				Assert.True(top.IsReadyForDestruction());

				below.done = true;
				EngineLoop.Step();
				EngineLoop.Step();
				MachUIWindowManager.StartTransitionOffs();
				EngineLoop.Step();
			}
			finally
			{
				// Delegates with the same target and method compare equal, so this removes the
				// manager's private notify_update handler from the relay.
				MessageRelay.Instance.e_OnUpdate -= (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), wm, "notify_update");
				wm.Destroy();
				factory.Destroy();
			}
		}
	}
}
