/*
 * Holds the three Text fields that one music credit row fills in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.MusicCredits
{
    public class MusicCreditPanel : MonoBehaviour
    {
        public Text Track;
        public Text Artist;
        public Text Label;
    }
}
