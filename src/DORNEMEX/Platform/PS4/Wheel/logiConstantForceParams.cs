/*
 * Constant force parameters: a signed magnitude, an unsigned direction, then a 16-byte envelope at
 * offset 8, 24 bytes in all.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Runtime.InteropServices;


namespace DORNEMEX.Platform.PS4.Wheel{
[StructLayout(LayoutKind.Explicit)]
public  struct logiConstantForceParams
{
    [FieldOffset(0)]
    public Int32 Magnitude ;
    [FieldOffset(4)]
    public UInt32 Direction;
    [FieldOffset(8)]
    public logiEnvelopeParams envelope ;
};
}
