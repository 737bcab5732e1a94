/*
 * BSON element type codes stored as signed bytes. MinKey is -1, which reads as 0xFF when taken as
 * an unsigned byte, and MaxKey is 0x7F, the largest sbyte.
 */
namespace Newtonsoft.Json.Bson
{
    enum BsonType : sbyte
    {
        Number = 0x01,
        String = 0x02,
        Object = 0x03,
        Array = 0x04,
        Binary = 0x05,
        Undefined = 0x06,
        Oid = 0x07,
        Boolean = 0x08,
        Date = 0x09,
        Null = 0x0A,
        Regex = 0x0B,
        Reference = 0x0C,
        Code = 0x0D,
        Symbol = 0x0E,
        CodeWScope = 0x0F,
        Integer = 0x10,
        TimeStamp = 0x11,
        Long = 0x12,

        MinKey = -1,
        MaxKey = 0x7F
    }
}
