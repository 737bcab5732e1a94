/*
 * Reads a file opened by name, either as raw bytes or deserialized through an IStreamSerializer.
 */
namespace DORNEMEX.Utility.FileIO
{
    public interface IFileReader
    {
        void Open( string filename );
        void Close();
        TObject Deserialize<TObject>( IStreamSerializer ser );
        byte[] GetBytes();
    }
}
