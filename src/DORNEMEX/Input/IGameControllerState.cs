/*
 * Reads the current value of a game-level button or analog control.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public interface IGameControllerState
{
    bool GetButton(GameDigitalControlType c);
    float GetAnalog(GameAnalogControlType c);
}
}
