/*
 * Plain value record pairing a car number with two 2D points.
 */
namespace AIDebug
{
	public struct ProxerInfo
	{
		public int car_number;

		public CalmeNo.Point2D dl;

		public CalmeNo.Point2D dv;
	}
}
