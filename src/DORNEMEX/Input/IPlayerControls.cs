/*
 * One player's controls: associated devices with an optional primary device, output to those
 * devices, and button queries in game-level terms, both hits and held state, with variants not
 * gated by the UI-enabled flag.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public interface IPlayerControls
{
    void AssociateDevice(IMGIInputDevice d);
    bool HasAssociatedDevice(IMGIInputDevice d);
    /// <summary>
    /// The default false is compiled into each call site, so changing it means rebuilding the
    /// callers.
    /// </summary>
    void ClearAssociatedDevices(bool ignore_persistence = false);

    IMGIInputDevice GetPrimaryDevice();
    bool HasPrimaryDevice();

    bool HasWheel();

    void SetForceFeedback(float force);
    void SetRumble(float rumble1, float rumble2);

    void NotifyExtraData(DORNEMEXDeviceExtraData d);

    IGameControllerState GetGameControllerState();

    bool ButtonHit(GameDigitalControlType c);
    bool ButtonDown(GameDigitalControlType c);

    bool ButtonHitIgnoringUIEnabled(GameDigitalControlType c);
    bool ButtonDownIgnoringUIEnabled(GameDigitalControlType c);

    void ClearButtonHits();

}
}
