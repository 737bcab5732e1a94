/*
 * Periodic force parameters: unsigned magnitude, direction, period and phase, a signed offset,
 * then the envelope at 20, 36 bytes in all; the magnitude here is unsigned, unlike the signed one
 * in the constant force parameters.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Runtime.InteropServices;


namespace DORNEMEX.Platform.PS4.Wheel{
[StructLayout(LayoutKind.Explicit)]
public  struct logiPeriodicForceParams
{
    [FieldOffset(0)]
    public UInt32 Magnitude;
    [FieldOffset(4)]
    public UInt32 Direction ;
    [FieldOffset(8)]
    public UInt32 Period ;
    [FieldOffset(12)]
    public UInt32 Phase ;
    [FieldOffset(16)]
    public Int32 Offset ;
    [FieldOffset(20)]
    public logiEnvelopeParams envelope ;
};
}
