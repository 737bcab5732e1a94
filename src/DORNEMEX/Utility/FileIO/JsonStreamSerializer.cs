using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace DORNEMEX.Utility.FileIO
{
	/// <summary>
	/// JSON with the type of every object written alongside it, so object-typed members read back
	/// as what they were; the text stays ASCII. The stream is left open.
	/// </summary>
	public class JsonStreamSerializer : IStreamSerializer
	{
		private readonly JsonSerializer m_json = JsonSerializer.Create(new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.All,
			StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
		});

		public void Serialize(Stream stream, object data)
		{
			using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 1024, true))
			{
				m_json.Serialize(writer, data);
			}
		}

		public T Deserialize<T>(Stream stream)
		{
			using (var reader = new StreamReader(stream, Encoding.UTF8, false, 1024, true))
			{
				return (T)m_json.Deserialize(reader, typeof(T));
			}
		}
	}
}
