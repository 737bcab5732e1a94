/*
 * Converts objects to and from a System.IO Stream.
 */
using System.IO;

namespace DORNEMEX.Utility.FileIO
{
    public interface IStreamSerializer
    {
        void Serialize( Stream stream, object data );
        T Deserialize<T>( Stream stream );
    }
}
