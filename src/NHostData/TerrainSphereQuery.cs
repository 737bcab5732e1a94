/*
 * A sphere intersection query: centre, radius and prior cookie.
 */
using CalmeNo;

namespace NHostData 
{
    public struct TerrainSphereQuery
    {
        public int cur_cookie;
        public Point3D center;
        public float radius;
    }
}
