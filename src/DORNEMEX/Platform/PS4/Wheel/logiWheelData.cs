using System;
using System.Runtime.InteropServices;

namespace DORNEMEX.Platform.PS4.Wheel
{
    /// <summary>
    /// Explicit offsets pin this struct to the native wheel record byte for byte; moving or
    /// resizing any field breaks every read after it.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
	public struct logiWheelData
	{
		[FieldOffset(0)]
		public UInt64 timestamp;

		[FieldOffset(8)] // unsigned, from 0 to 65535
		public UInt16 steeringWheel;

		[FieldOffset(10)]
		public UInt16 acceleratorPedal;

		[FieldOffset(12)]
		public UInt16 brakePedal;

		[FieldOffset(14)]
		public UInt16 clutchPedal;

		[FieldOffset(16)]
		public byte gear;

		/// <summary>
		/// Starts at the odd offset 17, right after the one-byte gear, so this field is unaligned;
		/// keep it packed this way rather than padding it.
		/// </summary>
		[FieldOffset(17)]
		public UInt64 buttons;

        [FieldOffset(25)]
        public UInt64 additionalButtons; // to use for driving force: GT and F1 2016 pro games

        /// <summary>
        /// Ends at byte 37, so the struct spans 37 bytes; the bit meanings are listed below.
        /// </summary>
        [FieldOffset(33)]
        public UInt32 additionalFeatures;

		/*additional features:
            bit 0 (0x00000001) - steering wheel plug-in unit connected to PC
            bit 1 (0x00000002) - steering wheel is in safe mode (FFB is turn off)
            bit 2 (0x00000004) - steering wheel has a problem: current or voltage high

            bit 10 (0x00000400) - not emulated wheel
            bit 11 (0x00000800) - divescape mode enabled
            bit 12 (0x00001000) - forcefeedback mode: 0 - normal mode, 1 - damper mode
            bit 13 (0x00002000) - SAE J2450 support (function reserved for Thrustmaster SW 3.8 and base FW 3.90026)
        */
	}
}
