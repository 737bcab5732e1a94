/*
 * Input update modes: invalid, UI, or at the track.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public enum InputSystemUpdateModeType
{
    INVALID,
    UI,
    AT_TRACK
}
}
