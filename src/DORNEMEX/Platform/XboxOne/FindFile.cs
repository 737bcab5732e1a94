/*
 * Enumerates file names matching a mask through a native find handle. The constructor fetches the
 * first name and holds it as pending, so Next returns that first and then asks the native side for
 * more; once the native side reports no more, the handle is closed and Next returns null from then
 * on.
 */
using System;
using System.Runtime.InteropServices;


namespace DORNEMEX.Platform.XboxOne
{
	internal class FindFile
	{
		IntPtr m_h;

		string m_pending;


		[StructLayout( LayoutKind.Sequential, CharSet=CharSet.Unicode )]
		struct FindData
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=512)]
			public string name;
		}


		[DllImport("XB1Util")]
		static extern IntPtr DORNEMEXFindFirstFile(out FindData dst,[MarshalAs(UnmanagedType.LPWStr)] string mask );

		[DllImport("XB1Util")]
		static extern bool DORNEMEXFindNextFile(out FindData dst,IntPtr h);

		[DllImport("XB1Util")]
		static extern void DORNEMEXFindClose( IntPtr h );


		/// <summary>
		/// If the first lookup fails, the handle is -1 and no name is pending, so the first Next
		/// returns null.
		/// </summary>
		public FindFile( string mask )
		{
			FindData dst;

			m_h = DORNEMEXFindFirstFile( out dst, mask );
			m_pending = is_valid_handle( m_h ) ? dst.name : null;
		}

		static IntPtr invalid_handle_value()
		{
			return new IntPtr( -1 );
		}

		static bool is_valid_handle( IntPtr h )
		{
			return h.ToInt64() != -1;
		}

		public string Next()
		{
			if ( m_pending != null )
			{
				string ret = m_pending;

				m_pending = null;

				return ret;
			}

			if ( !is_valid_handle( m_h ) )
				return null;

			FindData dst;
			if ( !DORNEMEXFindNextFile( out dst, m_h ) )
			{
				Dispose();
				return null;
			}

			return dst.name;
		}

		/// <summary>
		/// Repeat calls do nothing because the handle is reset to -1 after closing. Call it when
		/// stopping before Next returns null, since only running out of files closes the handle
		/// otherwise.
		/// </summary>
		public void Dispose()
		{
			if ( is_valid_handle( m_h ) ) {
				DORNEMEXFindClose( m_h );
				m_h = invalid_handle_value();
			}
		}
	}
}
