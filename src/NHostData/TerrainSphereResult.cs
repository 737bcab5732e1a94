/*
 * The answer to a sphere intersection: new cookie, impact point, normal and surface type.
 */
using CalmeNo;

namespace NHostData 
{
    public struct TerrainSphereResult
    {
        public int new_cookie;
        public Point3D impact_pt;
        public Point3D normal;
        public int surface_type;
    }
}
