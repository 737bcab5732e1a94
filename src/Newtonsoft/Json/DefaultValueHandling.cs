/*
 * Flags with implicit values 0 to 3, so IgnoreAndPopulate equals Ignore | Populate (1 | 2).
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum DefaultValueHandling
    {
        Include,
        Ignore,
        Populate,
        IgnoreAndPopulate
    }
}
