/*
 * BSON binary subtype codes stored as bytes. 0x04 is skipped, Data is obsolete, and user-defined
 * subtypes start at 0x80.
 */
using System;

namespace Newtonsoft.Json.Bson
{
    enum BsonBinaryType : byte
    {
        Binary = 0x00,
        Function = 0x01,

        [Obsolete("This type has been deprecated in the BSON specification. Use Binary instead.")]
        Data = 0x02,

        Uuid = 0x03,
        Md5 = 0x05,

        UserDefined = 0x80,
    }
}
