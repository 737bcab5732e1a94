/*
 * Reads one file through a stream held between Open and Close; Open must come first, and GetBytes
 * copies from the stream's current position to its end.
 */
using System.IO;

namespace DORNEMEX.Utility.FileIO
{
	public class FileReader : IFileReader
	{
		private FileStream m_stream;

		public void Open(string filename)
		{
			m_stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
		}

		public void Close()
		{
			m_stream.Dispose();
			m_stream = null;
		}

		public TObject Deserialize<TObject>(IStreamSerializer ser)
		{
			return ser.Deserialize<TObject>(m_stream);
		}

		public byte[] GetBytes()
		{
			var ms = new MemoryStream();
			m_stream.CopyTo(ms);
			return ms.ToArray();
		}
	}
}
