/*
 * Declares the data list of ISeasonInfo entries, keyed by SeasonId.
 */
namespace DORNEMEX
{
	public interface ISeasonList : IDataList<ISeasonInfo, SeasonId>
	{
	}
}
