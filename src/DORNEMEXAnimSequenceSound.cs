using UnityEngine;
using System.Collections;

/// <summary>
///  Plays a UI sound as a step of an animation sequence.
/// </summary>
public class DORNEMEXAnimSequenceSound : IAnimatableSequenceBlock
{
	private bool m_mute_on_skip;
	private UISound m_sound;
	private bool has_animated;

	public DORNEMEXAnimSequenceSound(UISound sound, bool mute_on_skip = true)
	{
		m_sound = sound;
		m_mute_on_skip = mute_on_skip;
	}

	private void play_sound()
	{
		UISoundPlayer.Play(m_sound);
	}

	void IAnimatableSequenceBlock.Init()
	{
		has_animated = false;
	}

	IEnumerator IAnimatableSequenceBlock.Animate()
	{
		// Set before playing so a SkipToEnd arriving after this point does not play the sound a
		// second time.
		has_animated = true;
		play_sound();
		yield break;
	}

	void IAnimatableSequenceBlock.SkipToEnd()
	{
		//---A skipped sound still plays unless it should stay quiet.
		if (!has_animated && !m_mute_on_skip)
		{
			play_sound();
		}
	}
}
