/*
 * Value struct filled by PhysDLL.ILResGetCenterlinePoint: two points, curvature, width.
 */
namespace AIDebug
{
	public struct ILSeg
	{
		public CalmeNo.Point2D p;

		public CalmeNo.Point2D r;

		public float curvature;

		public float width;
	}
}
