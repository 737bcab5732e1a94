/*
 * Keeps the last results handler passed in, readable through results.
 */
using DORNEMEX.Game;

namespace DORNEMEX.UI
{
	public class SimpleUIRaceEntryHandler : IUIRaceEntryHandler
	{
		public RaceResultsHandler results { get; set; }
		public void HandleResults(RaceResultsHandler rh)
		{
			results = rh;
		}
	}
}
