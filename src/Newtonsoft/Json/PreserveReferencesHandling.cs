/*
 * Flags in which All, 3, equals Objects | Arrays, 1 | 2.
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum PreserveReferencesHandling
    {
        None = 0,

        Objects = 1,

        Arrays = 2,

        All = 3
    }
}
