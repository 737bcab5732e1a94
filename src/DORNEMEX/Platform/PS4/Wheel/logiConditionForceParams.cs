/*
 * Condition force parameters: a signed offset, an unsigned deadband and negative and positive
 * saturations, and signed negative and positive coefficients, 4 bytes each at offsets 0 to 20, 24
 * bytes in all.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Runtime.InteropServices;


namespace DORNEMEX.Platform.PS4.Wheel{
[StructLayout(LayoutKind.Explicit)]
public  struct logiConditionForceParams
{
    [FieldOffset(0)]
    public Int32 Offset;
    [FieldOffset(4)]
    public UInt32 Deadband;
    [FieldOffset(8)]
    public UInt32 SaturationNeg;
    [FieldOffset(12)]
    public UInt32 SaturationPos;
    [FieldOffset(16)]
    public Int32 CoefficientNeg;
    [FieldOffset(20)]
    public Int32 CoefficientPos;
};
}
