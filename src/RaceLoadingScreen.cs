/*
 * Mutes the main effects mixer and pushes a fixed-key loading entry when the race loading screen
 * starts.
 */
using UnityEngine;
using DORNEMEX.Globals;

public class RaceLoadingScreen : MonoBehaviour
{
    public const string m_race_loading_screen = "ToBePoppedByOverlaySys";

	// Use this for initialization
	void Start ()
    {
        DORNEMEXAudioMixerManager.SetVolume(DORNEMEXAudioMixerManager.TopLevelMixer.MAIN_EFFECTS, 0.0f);
        DORNEMEX.Globals.LoadingIndicator.PushLoad(m_race_loading_screen);
	}
	
}
