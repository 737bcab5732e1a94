/*
 * A 2D centerline point with its width; ICenterLineProvider returns arrays of these.
 */
namespace NHostData
{
    public struct CenterLineNode
    {
        public CalmeNo.Point2D p;
        public float width;
    }
}
