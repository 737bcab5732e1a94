/*
 * One input device: fills a virtual controller state, reports whether it is primary or a wheel,
 * takes force feedback, rumble and extra vehicle data, and gives access to an Xbox One controller
 * view.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public interface IMGIInputDevice
{
    string GetName();

    void GetState(ref VirtualControllerState s);

    bool IsPrimaryDevice();

    void SetForceFeedback(float force);

    void SetRumble(float rumble1, float rumble2);

    bool DoesPersistAssociation();

    bool IsWheel();
    float GetWheelSteeringRange();

    void NotifyExtraData(DORNEMEXDeviceExtraData d);

    IMGIXboxOneController GetXboxOneController();
}
}
