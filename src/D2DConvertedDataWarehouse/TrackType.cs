namespace D2DConvertedDataWarehouse
{
	/// <summary>
	/// Four track categories with fixed int values 0 through 3.
	/// </summary>
	public enum TrackType : int
	{
		TT_SUPERSPEEDWAY = 0,
		TT_ROAD_COURSE = 1,
		TT_SHORT = 2,
		TT_INTERMEDIATE = 3,
	}
}
