/*
 * Writes one file through a stream held between Create or Append and Close. Create starts the file
 * empty, while Append adds to its end. Text is written as UTF-8 without a byte order mark.
 */
using System.IO;
using System.Text;

namespace DORNEMEX.Utility.FileIO
{
	public class FileWriter : IFileWriter
	{
		private FileStream m_stream;

		public void Append(string filename)
		{
			m_stream = new FileStream(filename, FileMode.Append, FileAccess.Write);
		}

		public void Create(string filename)
		{
			m_stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
		}

		public void Close()
		{
			m_stream.Dispose();
			m_stream = null;
		}

		public void WriteString(string text)
		{
			WriteBytes(Encoding.UTF8.GetBytes(text));
		}

		public void WriteBytes(byte[] buf)
		{
			m_stream.Write(buf, 0, buf.Length);
		}

		public void Serialize(object data, IStreamSerializer ser)
		{
			ser.Serialize(m_stream, data);
		}
	}
}
