/*
 * Plain value record of one float and four 2D point fields.
 */
namespace AIDebug
{
	public struct TargetInfo
	{
		public CalmeNo.Point2D right;

		public float race_moveout;

		public CalmeNo.Point2D race_targ;

		public CalmeNo.Point2D check_targ;

		public CalmeNo.Point2D contact_targ;
	}
}
