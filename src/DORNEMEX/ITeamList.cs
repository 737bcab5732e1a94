/*
 * Declares the data list of ITeamInfo entries, keyed by TeamId.
 */
namespace DORNEMEX
{
	public interface ITeamList : IDataList<ITeamInfo, TeamId>
	{
	}
}
