/*
 * Envelope parameters: attack time and level, fade time and level, four unsigned 32-bit values at
 * offsets 0 to 12, 16 bytes in all.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Runtime.InteropServices;


namespace DORNEMEX.Platform.PS4.Wheel{
[StructLayout(LayoutKind.Explicit)]
public  struct logiEnvelopeParams
{
        [FieldOffset(0)]
        public UInt32 AttackTime ;
        [FieldOffset(4)]
        public UInt32 AttackLevel ;
        [FieldOffset(8)]
        public UInt32 FadeTime ;
        [FieldOffset(12)]
        public UInt32 FadeLevel;
};
}
