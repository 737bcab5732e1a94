/*
 * A named object collection, readable by name or by index with the name returned as out.
 */
namespace NHostData
{
    public interface IValueFileObjectCollection
    {
        string GetName();
        object GetObject( string name );
        object GetObjectByIndex( out string name , int idx );
    }
}
