/*
 * Wheel and pad snapshot that DORNEMEXFanatecDLL.GetState fills by ref, so field order and sizes
 * must match the native struct.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PS4.Wheel{
public  struct ScePadData
{
    public UInt32 buttons;
    public ScePadAnalogStick leftStick;
    public ScePadAnalogStick rightStick;
    public ScePadAnalogButtons analogButtons;
    public SceFQuaternion orientation;
    public SceFVector3 acceleration;
    public SceFVector3 angularVelocity;
    public ScePadTouchData touchData;
    /// <summary>
    /// As a P/Invoke struct field, bool marshals by default as a 4-byte value, which shifts the
    /// native offset of every later field.
    /// </summary>
    public bool connected ;
    public UInt64 timestamp ;
    public ScePadExtensionUnitData extensionUnitData;
    public byte connectedCount;
    public byte reserve;
    public byte reserve2;
    public byte deviceUniqueDataLen;
    /// <summary>
    /// Steering and pedals are raw unsigned 16-bit readings, 0 to 65535.
    /// </summary>
    public UInt16 wheelSteering;
    public UInt16 pedalGas;
    public UInt16 pedalBrake;
    public UInt16 pedalClutch;
    public byte gear_bits;
    public byte deviceUniqueData8;
    public byte deviceUniqueData9;
    public byte deviceUniqueData10;
};
}
