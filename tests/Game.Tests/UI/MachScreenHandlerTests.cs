/*
 * Tests how the screen handler base class ends its update coroutine. A small handler loops until
 * ACCEPT_BTN is set, and the test steps it by hand through NestedCoroutineIterator against a fake
 * screen. In one test, a return screen is set on the application state by reflection: the
 * interruptible handler then ends with its exit value, while a non-interruptible one runs on until
 * accept. In the other, an accept press that also skips an animation the screen still accepts is
 * used up by the skip. Both tests create the screen history, and the application state if none
 * exists, and destroy them afterwards.
 */
using System.Collections;
using System.Reflection;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;
using Xunit;

namespace Game.Tests.UI
{
	/// <summary>
	/// A loaded screen: on first ask, the object its scene would hold, with the canvas the library
	/// sets up.
	/// </summary>
	class FakeScreen : IMachScreen
	{
		/// <summary>
		/// SkipAnimation returns this, so setting it to false lets the next skip-flagged press
		/// reach the handler.
		/// </summary>
		public bool accepts_skip;
		/// <summary>
		/// Counts calls to Init: two handlers inited on one screen give 2.
		/// </summary>
		public int inits;
		GameObject m_go;
		public void Init() { inits++; }
		public void DoImmediateAction(string action) { }
		public void DoImmediateAction<T>(string action, T t) { }
		public IEnumerator DoAction(string action) { yield break; }
		public IEnumerator DoAction<T>(string action, T t) { yield break; }
		public TResult GetValue<TResult>(string return_action) { return default(TResult); }
		public TResult GetValue<T, TResult>(string return_action, T t) { return default(TResult); }
		public bool SkipAnimation() { return accepts_skip; }
		public void SetSkipTransitionOff(bool skip_transition_off = true) { }
		/// <summary>
		/// The null-coalescing assignment sets m_go only while it is null, so every later call
		/// returns the same object.
		/// </summary>
		public GameObject GetGameObject() { return m_go ?? (m_go = new GameObject("screen", typeof(Canvas), typeof(UnityEngine.UI.CanvasScaler))); }
		public bool IsPopup() { return false; }
		public bool IsSilent() { return true; }
	}

	[Collection("UI")]
	public class MachScreenHandlerTests
	{

		/// <summary>
		/// Runs until the player accepts, as the menu handlers do.
		/// </summary>
		class WaitForAcceptHandler : AMachScreenHandler<HandlerReturn>
		{
			public int passes;
			public WaitForAcceptHandler() : base("Game.Tests.UI.Screen", HandlerAction.HA_PRESENT) { }
			protected override IEnumerator mach_update()
			{
				// The input state is checked again on each resumption, and the tests end the loop
				// by sending NotifyInput with ACCEPT_BTN set.
				while (!m_input_state.ACCEPT_BTN)
				{
					passes++;
					yield return null;
				}
				// GetReturnValue reads this after the coroutine ends, and HA_ACCEPT tells a normal
				// end apart from the HA_EXIT that GetExitValue gives.
				SetReturnValue(new HandlerReturn(HandlerAction.HA_ACCEPT));
			}
			public override HandlerReturn GetExitValue() { return new HandlerReturn(HandlerAction.HA_EXIT); }
		}

		/// <summary>
		/// Writes the private m_return_screen field of the ApplicationState instance, so the tests
		/// can make a return request without going through a real screen change.
		/// </summary>
		static void set_return_pending(ApplicationState.ScreenState screen)
		{
			typeof(ApplicationState).GetField("m_return_screen", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ApplicationState.Instance, screen);
		}

		[Fact]
		public void AReturnRequestEndsOnlyInterruptibleHandlersWithTheirExitValue()
		{
			var history = new UIScreenHistory();
			// Only an instance made here is destroyed in finally, so one that existed before the
			// test is left alone.
			ApplicationState app = ApplicationState.isInstantiated ? null : new ApplicationState();
			try
			{
				IMachScreenHandler stopped = new WaitForAcceptHandler();
				IMachScreenHandler kept = new WaitForAcceptHandler();
				var screen = new FakeScreen();
				stopped.Init(screen);
				kept.Init(screen);
				kept.SetInterruptible(false);
				IEnumerator run_stopped = new NestedCoroutineIterator(stopped.Update());
				IEnumerator run_kept = new NestedCoroutineIterator(kept.Update());
				// The first step of each handler must yield, which shows both are waiting for
				// input before the return request.
				Assert.True(run_stopped.MoveNext());
				Assert.True(run_kept.MoveNext());

				// With TITLE pending, the interruptible handler runs to its end with HA_EXIT. The
				// kept handler still yields twice and has no return value.
				set_return_pending(ApplicationState.ScreenState.TITLE);
				while (run_stopped.MoveNext()) { }
				Assert.Equal(HandlerAction.HA_EXIT, ((WaitForAcceptHandler)stopped).GetReturnValue().actionToExit);
				Assert.True(run_kept.MoveNext());
				Assert.True(run_kept.MoveNext());
				Assert.Null(((WaitForAcceptHandler)kept).GetReturnValue());

				// Accept ends the handler that stayed.
				kept.NotifyInput(new MachUIInputState { ACCEPT_BTN = true });
				while (run_kept.MoveNext()) { }
				Assert.Equal(HandlerAction.HA_ACCEPT, ((WaitForAcceptHandler)kept).GetReturnValue().actionToExit);
				Assert.Equal(2, screen.inits);
			}
			finally
			{
				// Writing NONE back keeps the pending return from leaking into later tests in the
				// UI collection.
				set_return_pending(ApplicationState.ScreenState.NONE);
				if (app != null) app.Destroy();
				history.Destroy();
			}
		}

		[Fact]
		public void APressThatSkipsAnAnimationIsNotSeenByTheHandler()
		{
			var history = new UIScreenHistory();
			ApplicationState app = ApplicationState.isInstantiated ? null : new ApplicationState();
			try
			{
				var handler = new WaitForAcceptHandler();
				IMachScreenHandler h = handler;
				var screen = new FakeScreen { accepts_skip = true };
				h.Init(screen);
				IEnumerator run = new NestedCoroutineIterator(h.Update());
				Assert.True(run.MoveNext());

				// With accepts_skip true, the press only skips the animation, so the coroutine
				// yields again and no return value is set.
				h.NotifyInput(new MachUIInputState { ACCEPT_BTN = true, ANIMATION_SKIP_BTN = true });
				Assert.True(run.MoveNext());
				Assert.Null(handler.GetReturnValue());

				// Once nothing is left to skip, the same press goes through.
				screen.accepts_skip = false;
				h.NotifyInput(new MachUIInputState { ACCEPT_BTN = true, ANIMATION_SKIP_BTN = true });
				while (run.MoveNext()) { }
				Assert.Equal(HandlerAction.HA_ACCEPT, handler.GetReturnValue().actionToExit);
			}
			finally
			{
				if (app != null) app.Destroy();
				history.Destroy();
			}
		}
	}
}
