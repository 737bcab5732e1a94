/*
 * The answer to a height query: new cookie, height, surface type and normal.
 */
using CalmeNo;

namespace NHostData 
{
	public struct TerrainHeightResult 
	{
		public int new_cookie;
		public float height;
		public int surface_type;
		public Point3D normal;
    }
}
