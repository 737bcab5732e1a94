/*
 * Two-byte analog stick position, one byte per axis.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PS4.Wheel{
public struct ScePadAnalogStick
{
        public byte x;
        public byte  y;
};
}
