using System;
using System.Runtime.InteropServices;

namespace DORNEMEX.Platform.PS4.Wheel
{
    /// <summary>
    /// Explicit layout keeps the three 4-byte fields at fixed offsets 0, 4 and 8 to match the
    /// native force call.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct logiRampForceParams
    {
        /// <summary>
        /// Signed, so a ramp may start or end on a negative magnitude.
        /// </summary>
        [FieldOffset(0)]
        public Int32 MagnitudeStart;

        [FieldOffset(4)]
        public Int32 MagnitudeEnd;

        [FieldOffset(8)]
        public UInt32 Direction;     // direction of force in percent (0x0000 deg - 0x63a8 deg)
    }
}
