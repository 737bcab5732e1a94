/*
 * What serialization does on a reference loop: raise an error, skip, or serialize.
 */
namespace Newtonsoft.Json
{
    public enum ReferenceLoopHandling
    {
        Error = 0,

        Ignore = 1,

        Serialize = 2,
    }
}
