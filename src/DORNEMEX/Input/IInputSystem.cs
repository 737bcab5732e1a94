/*
 * Top-level input hub: registers devices, tracks which player controls own them, hands out
 * per-player controls, switches the update mode and the UI-enabled flag, and names controls for
 * display. Device lookups and control names use controller-side control types, while
 * IPlayerControls works in game-level types.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public interface IInputSystem
{
    void ClearAllDeviceAssociations();

    void SetUIEnabled(bool enabled);
    bool IsUIEnabled();
       
    void SetUpdateMode(InputSystemUpdateModeType mode);

    void RegisterDevice(IMGIInputDevice d);
    void DeregisterDevice(IMGIInputDevice d);
    void DeregisterAllDevices();
    bool AnyPlayerOwnsDevice(IMGIInputDevice d);
    void ClearDeviceAssociations(IMGIInputDevice d);
    System.Collections.Generic.IList<IMGIInputDevice> GetRegisteredDevices();
    int GetNumberPrimaryDevicesRegistered();
    IMGIInputDevice FindDevicePressingButton(ControllerDigitalControlType b);

    IPlayerControls GetPlayerControls(int player_idx);

    string GetDigitalControlName(ControllerDigitalControlType c);
    string GetAnalogControlName(ControllerAnalogControlType c);
    bool Debug_GetKeyDown(KeyCode key);
    bool Debug_GetKeyHit(KeyCode key);
}
}
