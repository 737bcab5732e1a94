using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility.Coroutines;


/// <summary>
/// Tracks synchronous transitions, which can be skipped, and fire-and-forget decorations, which can
/// only be stopped.
/// </summary>
public class DORNEMEXAnimationSystem
{
	private List<IAnimatable> m_decorations = new List<IAnimatable>();
	// The coroutine last started for each decoration, so playing it again stops that run first.
	private Dictionary<IAnimatable, Coroutine> m_decoration_runs = new Dictionary<IAnimatable, Coroutine>();
	
	public class TransitionClass
	{
		public TransitionClass(IAnimatable anim, bool skippable, float seconds_before_skip)
		{
			m_animation = anim;
			m_skippable = skippable;
			// Skip delay counts from when the transition starts; with zero seconds it can be
			// skipped on the next frame.
			m_time_started = Time.time;
			m_time_we_can_skip = m_time_started + seconds_before_skip;
		}
		public IAnimatable 	m_animation;
		public bool 		m_skippable;
		public float 		m_time_we_can_skip;
		private float 		m_time_started;
	}
	private List<TransitionClass> m_transitions = new List<TransitionClass>();



	public DORNEMEXAnimationSystem ()
	{
	}
	
	private IEnumerator play_transition(IAnimatable anim, bool allows_skipping, float seconds_before_skip)
	{
		TransitionClass new_anim = new TransitionClass(anim, allows_skipping, seconds_before_skip);
		// Registered before animating so the skip button can reach it while it runs.
		m_transitions.Add(new_anim);
		
		yield return anim.Animate();
		
		// Removed by reference, so a transition already removed by KillAllAnimations is simply not
		// found here.
		m_transitions.Remove(new_anim);
		
	}
	
	private int get_transition_idx(IAnimatable anim)
	{
		// Searches from the newest entry, so with duplicates the latest one is found first.
		for(int a=m_transitions.Count-1; a>=0; --a)
		{
			if(m_transitions[a].m_animation == anim)
			{
				return a;
			}
		}
		return -1;
	}
	
	private void remove_transition_idx(int idx)
	{
		m_transitions.RemoveAt(idx);
	}
	
	
	/// <summary>
	/// One decoration per thing at a time, and decorations can sound skipToEnd'd
	/// </summary>
	private void play_decoration(IAnimatable anim)
	{
		// A decoration already playing is skipped to its end first, keeping at most one entry per
		// animatable.
		if(m_decorations.Contains(anim))
		{
			StopDecoration(anim);
		}
		// The new run resets the animatable's state, so a run still going would drive it as well.
		Coroutine last_run;
		if(m_decoration_runs.TryGetValue(anim, out last_run) && last_run != null)
		{
			DORNEMEXCoroutineMaster.Instance.StopCoroutine(last_run);
		}
		m_decorations.Add(anim);
		m_decoration_runs[anim] = DORNEMEXCoroutine.StartCoroutine(anim.Animate());
	}
	
	private bool is_decoration_playing(IAnimatable anim)
	{
		return m_decorations.Contains(anim);
	}
	
	
	private int get_decoration_idx(IAnimatable anim)
	{
		for(int a=m_decorations.Count-1; a>=0; --a)
		{
			if(m_decorations[a] == anim)
			{
				return a;
			}
		}
		return -1;
	}
	
	private void remove_decoration_idx(int idx)
	{
		m_decorations.RemoveAt(idx);
	}

	
	
	

	
	private bool press_skip_button()
	{
		bool pressed_skip = false;
		//---Decorations have no skip.  They should not go on top of UI if they can be skipped.
		
		//---Skip transitions
		for(int a=m_transitions.Count-1; a>=0; --a)
		{
			TransitionClass anim = m_transitions[a];
			// Strictly later than the skip time; a transition that is not skippable is never
			// skipped here.
			if(anim.m_skippable && Time.time > anim.m_time_we_can_skip)
			{
				anim.m_animation.SkipToEnd();
				pressed_skip = true;
			}
		}
		
		return pressed_skip;
	}








	//---------------------Public Functions----------------//

	/// <summary>
	/// Animates and syncronizes all IAnimatables.  Does Skippable things.
	/// </summary>
	public IEnumerator PlayTransition(IAnimatable anim, bool allows_skipping = false)
	{
		yield return play_transition(anim, allows_skipping, 0);
	}
	
	public IEnumerator PlayTransitionWithSkipDelay(IAnimatable anim, float seconds_before_skip)
	{
		yield return play_transition(anim, true, seconds_before_skip);
	}

	/// <summary>
	/// Instantly press the skip button
	/// </summary>
	public IEnumerator PlayTransitionInstantly(IAnimatable anim)
	{
		// Started without waiting so the skip below can reach it; the next frame lets it register
		// and begin.
		DORNEMEXCoroutine.StartCoroutine(play_transition(anim, true, 0));
		yield return null;
		// Yields the bool result, which only delays the caller by one frame; it does not wait for
		// the transition to finish.
		yield return press_skip_button();
	}

	/// <summary>
	/// does not animate syncronously.  Good for decorations. Auto Stops previous decoration animation
	/// </summary>
	public void PlayDecoration(IAnimatable anim)
	{
		play_decoration(anim);
	}

	/// <summary>
	/// Tells us if a decoration is playing for this thing.
	/// </summary>
	public bool IsDecorationPlaying(IAnimatable anim)
	{
		return is_decoration_playing(anim);
	}


	/// <summary>
	/// Skip the decoration animation, saying skipToEnd
	/// (not to null)
	/// </summary>
	public void StopDecoration(IAnimatable anim)
	{
		int idx = get_decoration_idx(anim);
		if(idx>=0)
		{
			anim.SkipToEnd();
			remove_decoration_idx(idx);
		}
	}

	/// <summary>
	/// Stops all decorations from animating.  Does not null the animations.
	/// </summary>
	public void StopAllDecorations()
	{
		// Backwards so the removal inside StopDecoration does not shift entries still to be
		// visited.
		for(int a=m_decorations.Count-1; a>=0; --a)
		{
			StopDecoration(m_decorations[a]);
		}
	}
	
	/// <summary>
	/// Stop All Animations
	/// </summary>
	public void KillAllAnimations()
	{
		StopAllDecorations();
		for(int a=m_transitions.Count-1; a>=0; --a)
		{
			IAnimatable this_one = m_transitions[a].m_animation;
			// Index looked up again by animatable; with duplicates the newest one is removed, and
			// since every entry is removed the total count still drops to zero.
			int idx = get_transition_idx(this_one);
			if(idx>=0)
			{
				this_one.SkipToEnd();
				remove_transition_idx(idx);
			}
		}
	}
	
	
	/// <summary>
	/// Update for the Animation System. Call each frame when animating.  Cleans up finished animations.
	/// </summary>
	public void AnimationUpdate()
	{
		//---Decorations are self-sufficient and report when they are done so we can remove them.
		for(int a=m_decorations.Count-1; a>=0; --a)
		{
			// Only removes entries from the list; the animatable's own coroutine is left running.
			if(m_decorations[a].IsDone())
			{
				remove_decoration_idx(a);
			}
		}
	}
	
	/// <summary>
	/// Skip all skippable animations with the skip button.  Returns true if animations were skipped.
	/// </summary>
	public bool PressSkipButton()
	{
		return press_skip_button();
	}
}
