/*
 * A season list built over a SeasonResourceList, inheriting everything from IdDataList.
 */
namespace DORNEMEX
{
	public class SeasonList : IdDataList<SeasonResourceList, SeasonInfo, ISeasonInfo, SeasonId>, ISeasonList
	{
		public SeasonList(SeasonResourceList srl) : base(srl) { }
	}
}
