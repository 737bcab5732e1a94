/*
 * Team data list built from a TeamResourceList asset; it adds only a constructor.
 */
namespace DORNEMEX
{
    public class TeamList : IdDataList<TeamResourceList, TeamInfo, ITeamInfo, TeamId>, ITeamList
    {
        public TeamList(TeamResourceList trl) : base(trl) { }
    }
}
