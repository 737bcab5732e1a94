/*
 * Extension unit block: a 32-bit id, reserve and length bytes, then ten payload bytes as separate
 * fields, 16 bytes in all.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PS4.Wheel{
public  struct ScePadExtensionUnitData
{
    public UInt32 extensionUnitId;
    public byte reserve;
    public byte dataLength;
    public byte data;
    public byte data2;
    public byte data3;
    public byte data4;
    public byte data5;
    public byte data6;
    public byte data7;
    public byte data8;
    public byte data9;
    public byte data10;
};
}
