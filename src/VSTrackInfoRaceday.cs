/*
 * Sets the TrackLogo child's sprite once at Awake from the current event's track logo.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSTrackInfoRaceday : MonoBehaviour
{
    void Awake()
    {
        Image track_logo = VSUtil.FindChildComponent<Image>(gameObject, "TrackLogo");
        track_logo.sprite = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.logoTexture;
    }

    void Update()
    {
    }
}
