/*
 * Kinds of token a JSON reader reports, starting from None at 0. Start and End pairs bracket
 * objects, arrays and constructors.
 */
namespace Newtonsoft.Json
{
    public enum JsonToken
    {
        None,

        StartObject,

        StartArray,

        StartConstructor,

        PropertyName,

        Comment,

        Raw,

        Integer,

        Float,

        String,

        Boolean,

        Null,

        Undefined,

        EndObject,

        EndArray,

        EndConstructor,

        Date,

        Bytes
    }
}
