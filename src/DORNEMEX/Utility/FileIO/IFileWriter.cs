/*
 * Writes to a file created or appended by name, as strings, raw bytes, or objects through an
 * IStreamSerializer.
 */
namespace DORNEMEX.Utility.FileIO
{
    public interface IFileWriter
    {
        void Append( string filename );
        void Create( string filename );
        void Close();
        void WriteString( string text );
        void WriteBytes( byte[] buf );
        void Serialize( object data, IStreamSerializer ser );
    }
}
