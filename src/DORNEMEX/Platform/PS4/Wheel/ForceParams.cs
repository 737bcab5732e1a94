/*
 * Union of force parameter variants: all four start at offset 0, so writing one overwrites the
 * others, and the struct is as large as its largest variant.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Runtime.InteropServices;


namespace DORNEMEX.Platform.PS4.Wheel{
[StructLayout(LayoutKind.Explicit)]
public struct ForceParams
{
    [FieldOffset(0)]
    public logiConstantForceParams constant;
    [FieldOffset(0)]
    public logiRampForceParams ramp;
    [FieldOffset(0)]
    public logiPeriodicForceParams periodic;
    [FieldOffset(0)]
    public logiConditionForceParams condition;
};
}
