/*
 * Owned-upgrade set that also takes part in game state saving through IGameStateSaveable:
 * membership checks, adding, listing, counting by type, and car upgrades per track type.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface IUpgradeCollection : IGameStateSaveable {
bool HasUpgrade(UpgradeId upgrade);
void AddUpgrade(UpgradeId upgrade);
UpgradeId[] GetOwnedUpgrades();
int GetOwnedUpgradeCountByType(DORNEMEX.UpgradeData.UpgradeType upgrade_type);
NHostData.CarUpgrades GetCarUpgrades(DORNEMEX.TrackData.TrackType track_type);
}
}
