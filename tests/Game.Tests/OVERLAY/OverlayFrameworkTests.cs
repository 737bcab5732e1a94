/*
 * Drives the overlay framework frame by frame with its own VisualManager. Each frame steps the
 * engine and then updates the manager, so a visibility request is taken on one frame and acted on
 * from the next. Visuals are bare objects built here and tracked for teardown. Overlays are
 * GenericOverlay instances whose handlers log each message and may return the overlay to switch
 * to. The fade tests run FadeTransitionOverlay through OverlaySet.FundamentalOverlayUpdate until
 * it hands back the target overlay, reading CanvasGroup alpha and activeSelf along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Overlay;
using UnityEngine;
using Xunit;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// The overlay framework's rules: how VisualManager moves visuals through their transitions,
	/// how an overlay switch hands over visuals and messages, and the fade between two overlays.
	/// </summary>
	[Collection("OVERLAY")]
	public class OverlayFrameworkTests : IDisposable
	{
		/// <summary>
		/// Holds every object a test makes, all destroyed in Dispose; an existing mixer manager is
		/// never added, so a run destroys only what it made.
		/// </summary>
		readonly List<GameObject> m_objs = new List<GameObject>();
		readonly VisualManager m_vm = new VisualManager();
		readonly Framework m_fw;

		/// <summary>
		/// A World per test instance, disposed after the framework is destroyed.
		/// </summary>
		readonly Game.Tests.DATA.World m_world = new Game.Tests.DATA.World();

		public OverlayFrameworkTests()
		{
			// The fader sets effect volumes through the mixer manager's main mixer, so one must be
			// up before any fade runs; AppPrefabs returns null when one already exists.
			GameObject mixer = AppPrefabs.AudioMixerManager();
			if (mixer != null) m_objs.Add(mixer);
			m_fw = new Framework(null, m_vm);
		}

		public void Dispose()
		{
			m_fw.Destroy();
			m_world.Dispose();
			foreach (GameObject g in m_objs) UnityEngine.Object.Destroy(g);
			// Object.Destroy takes effect only at the end of a frame, so one more step clears the
			// objects before the next test.
			EngineLoop.Step();
		}

		/// <summary>
		/// The starting alpha and active state let a test begin with the fader fully hidden and
		/// switched off.
		/// </summary>
		VSFade make_fade(float alpha, bool active)
		{
			GameObject g = new GameObject("fade", typeof(CanvasGroup), typeof(VSFade));
			m_objs.Add(g);
			g.GetComponent<CanvasGroup>().alpha = alpha;
			g.SetActive(active);
			return g.GetComponent<VSFade>();
		}

		/// <summary>
		/// Visuals start inactive, the same way the overlays' visuals stay until they are shown.
		/// </summary>
		VisualComponent make_visual(string name)
		{
			GameObject g = new GameObject(name, typeof(VisualComponent));
			m_objs.Add(g);
			g.SetActive(false);
			return g.GetComponent<VisualComponent>();
		}

		/// <summary>
		/// VisualManager takes its visuals as an enumerator; this wraps a single visual in one.
		/// </summary>
		static IEnumerator<IVisual> just(IVisual v)
		{
			yield return v;
		}

		/// <summary>
		/// One test frame: the engine step first, then the manager's update, which is where
		/// requests are taken and transitions advanced.
		/// </summary>
		void frame()
		{
			EngineLoop.Step();
			m_vm.Update();
		}

		static float alpha(VSFade f)
		{
			return f.GetComponent<CanvasGroup>().alpha;
		}

		[Fact]
		public void AnimatedShowRunsOverFramesAndIsCompleteOnlyAtTheEnd()
		{
			VSFade fade = make_fade(0f, false);
			IVisualManager vm = m_vm;
			vm.SetVisibility(just(fade), Vis.On, TransitionType.Animated);
			Assert.False(vm.IsCompletelyVis(just(fade), Vis.On));

			frame(); // takes the request
			frame(); // first step of the fade
			Assert.True(fade.gameObject.activeSelf);
			float first = alpha(fade);
			Assert.InRange(first, 0.01f, 0.1f);
			Assert.False(vm.IsCompletelyVis(just(fade), Vis.On));

			for (int i = 0; i < 40; i++) frame();
			Assert.Equal(1f, alpha(fade));
			Assert.True(vm.IsCompletelyVis(just(fade), Vis.On));
			Assert.False(vm.IsCompletelyVis(just(fade), Vis.Off));

			// Hiding runs the other way and deactivates the object only at the end.
			vm.SetVisibility(just(fade), Vis.Off, TransitionType.Animated);
			frame();
			frame();
			Assert.True(fade.gameObject.activeSelf);
			for (int i = 0; i < 40; i++) frame();
			Assert.Equal(0f, alpha(fade));
			Assert.False(fade.gameObject.activeSelf);
			Assert.True(vm.IsCompletelyVis(just(fade), Vis.Off));
		}

		[Fact]
		public void NewRequestReplacesARunningTransition()
		{
			VSFade fade = make_fade(0f, false);
			IVisualManager vm = m_vm;
			vm.SetVisibility(just(fade), Vis.On, TransitionType.Animated);
			for (int i = 0; i < 11; i++) frame();
			// Eleven frames in, the fade-in is partway; the reversed request must start from this
			// alpha rather than from 1.
			float mid = alpha(fade);
			Assert.InRange(mid, 0.2f, 0.5f);

			// Reversed half way: the fade out carries on from where the fade in stopped.
			vm.SetVisibility(just(fade), Vis.Off, TransitionType.Animated);
			frame();
			frame();
			Assert.True(alpha(fade) < mid);
			for (int i = 0; i < 30; i++) frame();
			Assert.Equal(0f, alpha(fade));
			Assert.False(fade.gameObject.activeSelf);

			// An instant request cuts an animated one short.
			vm.SetVisibility(just(fade), Vis.On, TransitionType.Animated);
			for (int i = 0; i < 6; i++) frame();
			Assert.True(alpha(fade) < 1f);
			// The instant request replaces the running one and reaches alpha 1 within two frames,
			// with no steps in between.
			vm.SetVisibility(just(fade), Vis.On, TransitionType.Instant);
			frame();
			frame();
			Assert.Equal(1f, alpha(fade));
			Assert.True(vm.IsCompletelyVis(just(fade), Vis.On));
		}

		/// <summary>
		/// A presenter's decoration played again half way through: it starts over, and the first run
		/// drives it no more.
		/// </summary>
		[Fact]
		public void ADecorationPlayedAgainWhileItRunsStartsOverAlone()
		{
			int shown = 0, ended = 0;
			var seq = new DORNEMEXAnimSequence(new List<IAnimatableSequenceBlock> {
				new DORNEMEXAnimSequenceAction(() => shown++), new DORNEMEXAnimSequenceWait(1f), new DORNEMEXAnimSequenceAction(() => ended++) });
			var anims = new DORNEMEXAnimationSystem();
			anims.PlayDecoration(seq);
			for (int i = 0; i < 30; i++) frame();
			anims.PlayDecoration(seq);
			for (int i = 0; i < 45; i++) frame();
			// The decoration is played again at frame 30, and the second run has now had 45 frames
			// with its one-second wait still open, so nothing has ended. The first run, had it
			// kept going, would be 75 frames in.
			Assert.Equal(2, shown);
			Assert.Equal(0, ended);
			Assert.False(seq.IsDone());

			for (int i = 0; i < 30; i++) frame();
			// One end by frame 75 of the second run puts one second somewhere between 45 and 75
			// frames. A single count shows that only one run reached its end.
			Assert.Equal(1, ended);
			Assert.True(seq.IsDone());
		}

		[Fact]
		public void AnInstantCloseAfterAFadeToBlackBringsTheSoundBack()
		{
			VSFade fade = make_fade(0f, false);
			IVisualManager vm = m_vm;
			vm.SetVisibility(just(fade), Vis.On, TransitionType.Animated);
			for (int i = 0; i < 40; i++) frame();
			var mixer = (UnityEngine.Audio.AudioMixer)Game.Tests.DATA.Reflect.Get(DORNEMEXAudioMixerManager.Instance, "m_main_mixer");
			// Fully faded in, the fader has brought the effects volume down to -80 dB.
			Assert.True(mixer.GetFloat("EffectsVolume", out float db) && db == -80f);

			vm.SetVisibility(just(fade), Vis.Off, TransitionType.Instant);
			frame();
			frame();
			Assert.False(fade.gameObject.activeSelf);
			// The instant hide lifts the volume above -80 dB within the same two frames that
			// switch the object off.
			Assert.True(mixer.GetFloat("EffectsVolume", out db) && db > -80f, db.ToString());
		}

		[Fact]
		public void SwitchHandsVisualsOverAndConsumesTheTriggeringInput()
		{
			VisualComponent a = make_visual("a");
			VisualComponent b = make_visual("b");
			var got_a = new List<Message>();
			var got_b = new List<Message>();
			IOverlay ob = new GenericOverlay("B", new IVisual[] { b }, k => { got_b.Add(k.msg); return null; });
			// A's handler returns B on Select, which asks for a switch; any other message keeps A.
			IOverlay oa = new GenericOverlay("A", new IVisual[] { a }, k => { got_a.Add(k.msg); return k.msg == Message.Select ? ob : null; });
			var top = new OverlaySet("top", null, oa);
			top.InitialPresent();
			frame();
			frame();
			Assert.True(a.gameObject.activeSelf);
			Assert.Equal(new[] { Message.Activate }, got_a);

			OverlayMessage press = OverlayMessage.MakeControlMessage(Message.Select, 0);
			((IOverlay)top).Update(press);
			// The switch happens inside the Update call itself. The children change at once, and A
			// gets Select then Deactivate before B gets Activate.
			Assert.Same(ob, top.GetChildren()[0]);
			Assert.Equal(new[] { Message.Activate, Message.Select, Message.Deactivate }, got_a);
			Assert.Equal(new[] { Message.Activate }, got_b);
			// The triggering press is consumed: its msg is set to None, so nothing later acts on
			// it.
			Assert.Equal(Message.None, press.msg);
			// Only the visuals wait for frames: A goes off and B comes on after the request and
			// apply frames.
			frame();
			frame();
			Assert.False(a.gameObject.activeSelf);
			Assert.True(b.gameObject.activeSelf);
		}

		[Fact]
		public void FocusFilterDropsOtherPlayersInputButKeepsSystemMessages()
		{
			// With focus on player 0, player 1's message comes back with msg None. Focus 1 or -1
			// passes the same object through, and Deactivate passes under any focus.
			OverlayMessage p1 = OverlayMessage.MakeControlMessage(Message.Start, 1);
			Assert.Equal(Message.None, OverlayMessage.FilterForFocusPlayer(p1, 0).msg);
			Assert.Same(p1, OverlayMessage.FilterForFocusPlayer(p1, 1));
			Assert.Same(p1, OverlayMessage.FilterForFocusPlayer(p1, -1));
			Assert.Same(OverlayMessage.Deactivate, OverlayMessage.FilterForFocusPlayer(OverlayMessage.Deactivate, 0));
		}

		[Fact]
		public void FadeCoversTheOldOverlayRunsTheActionThenUncoversTheNewOne()
		{
			VSFade fade = make_fade(0f, false);
			VisualComponent a = make_visual("a");
			VisualComponent b = make_visual("b");
			var fade_pkg = new VisualFactory.Package("fade") + fade;
			var got_a = new List<Message>();
			var got_b = new List<Message>();
			var log = new List<string>();
			IOverlay from = new GenericOverlay("A", new IVisual[] { a }, k => { got_a.Add(k.msg); return null; });
			IOverlay to = new GenericOverlay("B", new IVisual[] { b }, k => { got_b.Add(k.msg); return null; });
			IEnumerator action()
			{
				log.Add("action " + alpha(fade));
				yield return null;
				log.Add("action end");
			}
			// A is shown before the transition starts, since the transition treats the old overlay
			// as already up; A never receives Activate.
			m_vm_show(a);

			IOverlay cur = new FadeTransitionOverlay(from, action(), to, fade_pkg);
			int frames = 0;
			// 200 frames bounds the loop, which stops as soon as the transition returns the target
			// overlay.
			while (frames < 200)
			{
				cur = OverlaySet.FundamentalOverlayUpdate(cur, OverlayMessage.None);
				frame();
				frames++;
				if (cur == to) break;
			}
			Assert.Same(to, cur);
			Assert.True(frames > 50, "two half second fades");
			// The action starts only once the cover is fully opaque (alpha 1), and it finishes
			// before B is uncovered.
			Assert.Equal(new[] { "action 1", "action end" }, log);
			Assert.Equal(Message.Deactivate, got_a[got_a.Count - 1]);
			Assert.DoesNotContain(Message.Activate, got_a);
			Assert.Equal(Message.Activate, got_b[0]);
			Assert.True(b.gameObject.activeSelf);
			Assert.False(a.gameObject.activeSelf);
			Assert.False(fade.gameObject.activeSelf);
			Assert.Equal(0f, alpha(fade));
		}

		[Fact]
		public void DuringTheFadeActionTheVisualsAreTheCoverAndTheOldOverlay()
		{
			VSFade fade = make_fade(0f, false);
			VisualComponent a = make_visual("a");
			IOverlay from = new GenericOverlay("A", new IVisual[] { a }, k => null);
			IOverlay to = new GenericOverlay("B", new IVisual[] { make_visual("b") }, k => null);
			IOverlay cur = null;
			var seen = new List<IVisual>();
			// The action captures cur, so after its first yield it reads the visuals of the
			// transition overlay itself.
			IEnumerator action()
			{
				yield return null;
				IEnumerator<IVisual> ve = cur.GetVisuals();
				// Up to four visuals are read, but only two come: the fader first, then A's
				// visual.
				for (int i = 0; i < 4 && ve.MoveNext(); i++) seen.Add(ve.Current);
			}
			cur = new FadeTransitionOverlay(from, action(), to, new VisualFactory.Package("fade") + fade);
			for (int frames = 0; frames < 200 && cur != to; frames++)
			{
				cur = OverlaySet.FundamentalOverlayUpdate(cur, OverlayMessage.None);
				frame();
			}
			Assert.Equal(new IVisual[] { fade, a }, seen);
		}

		/// <summary>
		/// Shows a visual at once: the first frame takes the request and the second applies it.
		/// </summary>
		void m_vm_show(IVisual v)
		{
			((IVisualManager)m_vm).SetVisibility(just(v), Vis.On, TransitionType.Instant);
			frame();
			frame();
		}
	}
}
