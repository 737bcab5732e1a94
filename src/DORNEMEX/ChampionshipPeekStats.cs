namespace DORNEMEX
{
	/// <summary>
	/// Snapshot of championship progress: event position, place, finish flag, season.
	/// </summary>
	public struct ChampionshipPeekStats
	{
		public int currentEvent;

		public int eventCount;

		public int currentPlace;

		public bool isSeasonFinished;

		public ISeasonInfo seasonInfo;
	}
}
