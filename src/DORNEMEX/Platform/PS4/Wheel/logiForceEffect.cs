/*
 * Force effect header packed without alignment: the Type byte at 0, Duration at 1, StartDelay at
 * 5, ForceUpdate at 9, and the parameter union at 10.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Runtime.InteropServices;


namespace DORNEMEX.Platform.PS4.Wheel{
[StructLayout(LayoutKind.Explicit)]
public  struct logiForceEffect
{ 
    [FieldOffset(0)]
    public Byte Type; 
    [FieldOffset(1)]
    public UInt32 Duration; 
    [FieldOffset(5)]
    public UInt32 StartDelay; 
    [FieldOffset(9)]
    public Byte ForceUpdate; 
    [FieldOffset(10)]
    public ForceParams p; 
};
}
