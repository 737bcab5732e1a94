/*
 * Mapping layer from physical PC devices to controller-side digital and analog controls. It
 * resolves active devices, adds or clears mappings per control, lists them, and saves or loads
 * user, standard-product and default XInput mappings.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PC{
public interface IVirtualPCController 
{
    void ResolveActiveDevices();

    /// <summary>
    /// Adding a mapping returns an IEnumerator, so it runs as a coroutine over frames rather than
    /// finishing in one call.
    /// </summary>
    IEnumerator AddDigitalMapping(DORNEMEX.Input.ControllerDigitalControlType con);

    IEnumerator AddAnalogMapping(DORNEMEX.Input.ControllerAnalogControlType con);

    void ClearDigitalMappingsForControl(DORNEMEX.Input.ControllerDigitalControlType con);
    void ClearAnalogMappingsForControl(DORNEMEX.Input.ControllerAnalogControlType con);

    System.Collections.Generic.IList<IInputMapping<DORNEMEX.Input.ControllerDigitalControlType>> GetDigitalMappings();
    System.Collections.Generic.IList<IInputMapping<DORNEMEX.Input.ControllerAnalogControlType>> GetAnalogMappings();

    void SaveMappings();

    void SaveStandardProductMappings();

    bool HasSavedMappings();

    bool HasStandardMappings(string filename);

    void LoadMappings();

    void LoadStandardMappings();

    void AddStandardMappings();

    void LoadDefaultXInputMappings();
}
}
