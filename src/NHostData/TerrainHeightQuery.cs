/*
 * Flag bits that choose what a height query returns, and the query itself: an (x, z) point plus a
 * prior cookie.
 */
using CalmeNo;
using System;

namespace NHostData 
{
    [Flags]
    public enum TerrainHeightQueryFlags 
    {
        THQ_COOKIE       = 0x1,
        THQ_HEIGHT       = 0x2,
        THQ_SURFACE_TYPE = 0x4,
        THQ_NORMAL       = 0x8
    }

    public struct TerrainHeightQuery 
    {
        /// <summary>
        /// Because flags is a plain int, cast TerrainHeightQueryFlags to int and OR the bits; for
        /// example, HEIGHT | NORMAL is 0x2 | 0x8 = 0xA.
        /// </summary>
        public int flags;
        public int cur_cookie;
        public float x;
        public float z;
    }
}
