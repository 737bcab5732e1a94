using DORNEMEX.Types;
using UnityEngine;

/// <summary>
/// Plays the menu and overlay sounds: one clip per UISound value (indexed by the value), through
/// this object's AudioSource. Until the object exists, and for None, nothing plays.
/// </summary>
public class UISoundPlayer : MonoPersistentSingleton<UISoundPlayer>
{
	[SerializeField] private AudioClip[] m_clips;

	public static void Play(UISound sound)
	{
		if (sound != UISound.None && isInstantiated)
		{
			Instance.GetComponent<AudioSource>().PlayOneShot(Instance.m_clips[(int)sound]);
		}
	}

	public static void PlayAction() { Play(UISound.Action); }
	public static void PlayBonk() { Play(UISound.Bonk); }
	public static void PlayCount() { Play(UISound.Count); }
	public static void PlayGoalPassed() { Play(UISound.GoalPassed); }
	public static void PlayPopupPresent() { Play(UISound.PopupPresent); }
	public static void PlayPopupUnpresent() { Play(UISound.PopupUnpresent); }
	public static void PlayPositionIncrease() { Play(UISound.PositionIncrease); }
	public static void PlaySelect() { Play(UISound.Select); }
	public static void PlayWarning() { Play(UISound.Warning); }
}
