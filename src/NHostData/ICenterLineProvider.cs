/*
 * Track geometry source: centerline nodes per pit index, an SF line segment, pacecar placement
 * with its pit index, and pit walls, returned through out parameters.
 */
using CalmeNo;

namespace NHostData
{
    public interface ICenterLineProvider
    {
        CenterLineNode[] GetNodeArray( int pit_idx ); // V2 centerline nodes 
        void GetSFLine( out Segment2D line );
        void GetPacecarInfo( out Point2D loc, out Point2D orientation, out int pit_idx );
        void GetPitWall( out Segment2D wall, int pit_idx, EPitWallType wall_type );
    }
}
