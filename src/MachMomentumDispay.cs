/*
 * Three public methods each play one UI sound through UISoundPlayer: Present, Unpresent or Tadah.
 */
using UnityEngine;

public class MachMomentumDispay : MonoBehaviour {

    public void AnimTrigPlayPresent() {
        UISoundPlayer.Play(UISound.Present);
    }

    public void AnimTrigPlayUnpresent() {
        UISoundPlayer.Play(UISound.Unpresent);
    }

    public void AnimTrigPlayTadah() {
        UISoundPlayer.Play(UISound.Tadah);
    }
}
