using System;

using UnityEngine;

/// <summary>
/// Exists to relay scripted/animated pitbox sequences.
/// </summary>
public class PitAnimFinishedNotifier : MonoBehaviour {
	/// <summary>
	/// Fired at most once and cleared after; subscribers must register again for any later event.
	/// </summary>
	public Action e_AnimationOver;

	/// <summary>
	/// Called as an animation event - avoids "zombie" scripted mbu animations.
	/// </summary>
	public void AnimationOver() {
		if ( e_AnimationOver != null ) {
			Action handler = e_AnimationOver;
			e_AnimationOver = null;
			handler();
		}
	}
}
