/*
 * Computes the standard CRC-32 of a byte array, using a 256-entry table that is built once for the
 * class, with one table lookup per input byte.
 */
namespace DORNEMEX.Utility
{
	/// <summary>
	/// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320).
	/// </summary>
	public class Crc32
	{
		private static readonly uint[] s_table = make_table();

		private static uint[] make_table()
		{
			var table = new uint[256];
			for (uint i = 0; i < 256; ++i)
			{
				uint c = i;
				for (int k = 0; k < 8; ++k)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[i] = c;
			}
			return table;
		}

		public uint ComputeChecksum(byte[] bytes)
		{
			// The value starts as all ones and is inverted at the end, so an empty array gives 0.
			uint crc = 0xFFFFFFFFu;
			for (int i = 0; i < bytes.Length; ++i)
				crc = s_table[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
			return ~crc;
		}
	}
}
