/*
 * Assembly-internal force effect constants: nine effect kinds numbered 0 to 8, an infinite
 * duration, a maximum magnitude of 255, and an invalid effect id of -1.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PS4.Wheel{
internal static class LG {
public const Byte LGTYPE_CONSTANT = 0;
public const Byte LGTYPE_RAMP = 1;
public const Byte LGTYPE_SINE = 2;
public const Byte LGTYPE_SQUARE = 3;
public const Byte LGTYPE_TRIANGLE = 4;
public const Byte LGTYPE_SAWTOOTHUP = 5;
public const Byte LGTYPE_SAWTOOTHDOWN = 6;
public const Byte LGTYPE_SPRING = 7;
public const Byte LGTYPE_DAMPER = 8;

/// <summary>
/// 0xffffffff is UInt32.MaxValue.
/// </summary>
public const UInt32 LGDURATION_INFINITE = 0xffffffff;
public const UInt32 LGMAGNITUDE_MAX = 255;
public const Int32 LG_INVALID_EFFECTID = -1;
};
}
