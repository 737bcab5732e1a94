/*
 * Editor-creatable asset listing TeamInfo entries keyed by TeamId; it adds nothing to
 * IdResourceList.
 */
using UnityEngine;

namespace DORNEMEX
{
    [CreateAssetMenu(fileName = "New Team List.asset", menuName = "DORNEMEX/Team List")]
    [System.Serializable]
    public class TeamResourceList : IdResourceList<TeamInfo, ITeamInfo, TeamId>
    {
    }
}
