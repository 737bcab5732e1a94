/*
 * One PC controller: name, ids, connection state, button names by index, a state snapshot filled
 * by ref, and rumble, force feedback and extra vehicle data output.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PC{
public interface IPCController 
{  
    string GetName();
    string GetId();
    string GetProductId();
    bool IsConnected();

    string GetButtonName(int idx);

    void GetState(ref NormalizedPCControllerState state);

    void SetRumble(float r1, float r2);
    void SetForceFeedback(float f);

    void NotifyExtraData(DORNEMEX.Input.DORNEMEXDeviceExtraData d);
}
}
