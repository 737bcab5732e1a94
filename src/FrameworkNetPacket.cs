/*
 * Holds one packet for native marshalling, laid out as an int length followed by an inline
 * 1400-byte buffer.
 */
using System.Runtime.InteropServices;

	[StructLayout(LayoutKind.Sequential)]
    public class FrameworkNetPacket
    {
        public int len;
                            
        [MarshalAs(UnmanagedType.ByValArray,SizeConst=1400)]
        public byte[] data;
            
        public FrameworkNetPacket()
        {
            len = 0;
            data = new byte[1400];
        }
    }
