public static class StagePointsHelper
{
	/// <summary>
	/// Place 1 earns 9 points and place 9 earns 1; place 10 and lower earn 0, never less.
	/// </summary>
	public static int GetPointsForPlace( int place )
	{
		// normal scoring works well, it punishes those who can get points and didn't
		// or doesn't allow for a fluke
		return DORNEMEXMath.iMax( 10 - place, 0 );
	}
}
