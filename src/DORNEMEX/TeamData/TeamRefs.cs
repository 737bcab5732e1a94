/*
 * Asset made in the editor that holds a team's driver personas, its upgrade id asset and a
 * hot-seat exclusion flag. TeamInfo reads it through its _refs field.
 */
using DORNEMEX;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.TeamData
{
    [CreateAssetMenu(fileName = "New Team Refs.asset", menuName = "DORNEMEX/Team Info Refs")]
    public class TeamRefs : ScriptableObject
    {

        [SerializeField] List<Persona>  _members;
        [SerializeField] UpgradeIdAsset _upgrade_id;
        /// <summary>
        /// When true, TeamInfo.useForHotSeat reports false for the team.
        /// </summary>
        [SerializeField] bool           _dont_use_for_hotseat;

        public UpgradeIdAsset upgradeId                 { get { return _upgrade_id;             } }
        public List<Persona>  members                   { get { return _members;                } }
        public bool           dontUseForHotSeat         { get { return _dont_use_for_hotseat;   } }
    }
}
