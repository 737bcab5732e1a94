/*
 * Editor-created asset listing UpgradeInfo entries by UpgradeId; all its behaviour comes from
 * IdResourceList.
 */
using UnityEngine;
using DORNEMEX.UpgradeData;
using System.Collections.Generic;
namespace DORNEMEX
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "New Upgrade List.asset", menuName = "DORNEMEX/Upgrade List")]
    public class UpgradeResourceList : IdResourceList<UpgradeInfo, IUpgradeInfo, UpgradeId>
    {
    }
}
