/*
 * Checks that the front end loads the Common_MachTitle scene only after UIInit reports that it is
 * inited. UIInit is disabled, and its private m_is_inited flag is set by reflection between two
 * runs of three engine steps. The UI singletons it uses are created first and destroyed in
 * finally.
 */
using System.Reflection;
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.UI
{
	[Collection("UI")]
	public class MainRunnerStarterTests
	{
		[Fact]
		public void TheFrontEndAsksForTheTitleScreenOnceTheUiIsInited()
		{
			Game.Tests.CORE.BootTests.Boot();
			// A proxy is made, and later destroyed, only if none exists.
			GameObject proxy = GSProxy.isInstantiated ? null : new GameObject("UI game state", typeof(GSProxy));
			var history = new UIScreenHistory();
			var factory = new ScreenFactory();
			var wm = new MachUIWindowManager();
			var front_end = new GameObject("front end", typeof(UIInit), typeof(MainRunnerStarter));
			// UIInit's own start-up (the UI services) is not under test here; only its inited flag is.
			front_end.GetComponent<UIInit>().enabled = false;
			try
			{
				EngineLoop.Step(3);
				Assert.False(SceneManager.GetSceneByName("Common_MachTitle").isLoaded);

				typeof(UIInit).GetField("m_is_inited", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(front_end.GetComponent<UIInit>(), true);
				EngineLoop.Step(3);
				Assert.True(SceneManager.GetSceneByName("Common_MachTitle").isLoaded);
			}
			finally
			{
				Object.Destroy(front_end);
				// Builds a delegate for the window manager's notify_update. Delegate removal
				// matches by target and method, so this takes off the handler the manager added to
				// the update event.
				MessageRelay.Instance.e_OnUpdate -= (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), wm, "notify_update");
				SceneManager.UnloadSceneAsync("Common_MachTitle");
				wm.Destroy();
				factory.Destroy();
				history.Destroy();
				if (proxy != null) Object.Destroy(proxy);
				EngineLoop.Step();
			}
		}
	}
}
