using System.Collections;
using System.Reflection;
using DORNEMEX;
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
		class Attach : IUIAttachPoint
		{
			readonly GameObject m_root = new GameObject("attach");
			public GameObject GetPopupAttachPoint() { return m_root; }
			public GameObject GetScreenAttachPoint() { return m_root; }
			public GameObject GetScreenDarkenerAttachPoint() { return m_root; }
		}

		/// <summary>
		/// A loaded screen: the object its scene would hold, with the canvas the library sets up.
		/// </summary>
		class Screen : IMachScreen
		{
			readonly GameObject m_go = new GameObject("screen", typeof(Canvas), typeof(UnityEngine.UI.CanvasScaler));
			public void Init() { }
			public void DoImmediateAction(string action) { }
			public void DoImmediateAction<T>(string action, T t) { }
			public IEnumerator DoAction(string action) { yield break; }
			public IEnumerator DoAction<T>(string action, T t) { yield break; }
			public TResult GetValue<TResult>(string return_action) { return default(TResult); }
			public TResult GetValue<T, TResult>(string return_action, T t) { return default(TResult); }
			public bool SkipAnimation() { return false; }
			public void SetSkipTransitionOff(bool skip_transition_off = true) { }
			public GameObject GetGameObject() { return m_go; }
			public bool IsPopup() { return false; }
			public bool IsSilent() { return true; }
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
			public IEnumerator Update() { while (!done) yield return null; }
			public IEnumerator TransitionOff() { m_off = true; yield break; }
			public bool NotifyInput(MachUIInputState input_state) { inputs++; return true; }
			public bool IsReadyForDestruction() { return m_off; }
			public bool ShouldBlockOnTransitionOff() { return true; }
			public bool TransOffWaitsForNextScreen() { return true; }
			public bool IsInterruptible() { return m_interruptible; }
			public void SetInterruptible(bool interruptible) { m_interruptible = interruptible; }
			public IMachScreen GetScreen() { return screen; }
		}

		static void frame(MachUIWindowManager wm)
		{
			EngineLoop.Step();
			// The relay's update event only fires once the app is inited; the manager's per-frame
			// work is called the way the relay would.
			typeof(MachUIWindowManager).GetMethod("notify_update", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wm, null);
		}

		static void show(MachUIWindowManager wm, Handler handler)
		{
			DORNEMEXCoroutine.StartCoroutine(MachUIWindowManager.DoScreen(handler));
			frame(wm);
			frame(wm);
			MachUIWindowManager.RegisterScreen(new Screen());
			for (int i = 0; i < 5 && handler.screen == null; i++)
			{
				frame(wm);
			}
			frame(wm);
		}

		[Fact]
		public void OnlyTheTopScreenGetsInputAndTheOneBelowGetsItBackWhenItLeaves()
		{
			GameObject master = DORNEMEXCoroutineMaster.isInstantiated ? null : new GameObject("UI master", typeof(DORNEMEXCoroutineMaster));
			GameObject relay = MessageRelay.isInstantiated ? null : new GameObject("UI relay", typeof(MessageRelay));
			InputSys input = InputSys.isInstantiated ? null : new InputSys();
			var factory = new ScreenFactory();
			var wm = new MachUIWindowManager();
			try
			{
				MachUIWindowManager.SetUIAttachPoint(new Attach());
				var below = new Handler("Game.Tests.UI.Below");
				var top = new Handler("Game.Tests.UI.Top");

				show(wm, below);
				Assert.NotNull(below.screen);
				int below_inputs = below.inputs;
				Assert.True(below_inputs > 0);

				show(wm, top);
				Assert.NotNull(top.screen);
				Assert.NotSame(below.screen, top.screen);
				Assert.True(top.inputs > 0);
				Assert.Equal(below_inputs, below.inputs);
				// The screen underneath may not be interrupted while another runs over it.
				Assert.False(below.IsInterruptible());

				top.done = true;
				frame(wm);
				frame(wm);
				Assert.True(below.IsInterruptible());
				int top_inputs = top.inputs;
				frame(wm);
				Assert.True(below.inputs > below_inputs);
				Assert.Equal(top_inputs, top.inputs);

				// The finished screen leaves once the next one asks for the exits.
				Assert.False(top.IsReadyForDestruction());
				MachUIWindowManager.StartTransitionOffs();
				frame(wm);
				Assert.True(top.IsReadyForDestruction());
			}
			finally
			{
				wm.Destroy();
				factory.Destroy();
				if (input != null) input.Destroy();
				if (relay != null) Object.Destroy(relay);
				if (master != null) Object.Destroy(master);
				EngineLoop.Step();
			}
		}
	}
}
