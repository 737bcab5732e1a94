/*
 * Terrain height and sphere queries that carry cookies; GetInvalidCookie returns the cookie value
 * treated as invalid.
 */
namespace NHostData
{
    public interface ITerrainProvider 
    {
        bool PerformQuery( out TerrainHeightResult result , TerrainHeightQuery query );
        int GetInvalidCookie();
        bool PerformSphereIntersection( out TerrainSphereResult result, TerrainSphereQuery query );
    }
}
