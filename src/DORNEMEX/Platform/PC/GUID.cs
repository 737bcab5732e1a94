/*
 * Serializable GUID layout of 16 bytes in native form: 4 + 2 + 2 bytes of fields plus Data4, which
 * marshals inline as exactly 8 bytes.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Runtime.InteropServices;


namespace DORNEMEX.Platform.PC{
[Serializable]
public struct GUID
{
    public Int32 Data1;
    public Int16 Data2;
    public Int16 Data3;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[] Data4;
};
}
