/*
 * Touch block: a count byte, reserve bytes and a reserve word, then two fixed touch records.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PS4.Wheel{
 public struct ScePadTouchData
{
    public byte touchNum;
    public byte reserve;
    public byte reserve2;
    public byte reserve3;
    public UInt32 reserve1;
    public ScePadTouch touch;
    public ScePadTouch touch2;
};
}
