/*
 * A 2D line segment stored as two Point2D endpoints, a and b.
 */
namespace CalmeNo
{
    public struct Segment2D
    {
        public Point2D a;
        public Point2D b;
    };
}
