/*
 * Exposes a public method that calls MusicPlayer.StopMusic with 6.0.
 */
using UnityEngine;

public class MusicStopper : MonoBehaviour {
    public void StopMusic() {
        MusicPlayer.StopMusic(6.0f);
    }
}
