/*
 * Serializable record of a demo option's persona, event and speed rating.
 */
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_Demo
{
    [System.Serializable]
    public class DemoInfo
    {
        public Persona persona;
        public EventInfo eventInfo;
        public int speedRating;
    }
}
