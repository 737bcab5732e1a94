/*
 * Append-and-index store of past seasons: add one, read Count, and fetch one by index.
 */
using DORNEMEX;

public interface IHistoricSeasons
{
	void AddPastSeason(HistoricSeasonData season);
	int           Count { get; }
	HistoricSeasonData   GetPastSeason(int idx);
}
