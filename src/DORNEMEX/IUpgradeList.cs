/*
 * An upgrade data list that also counts the upgrades of a given type.
 */
namespace DORNEMEX
{
    public interface IUpgradeList : IDataList<IUpgradeInfo, UpgradeId>
    {
        int FindCountByUpgradeType(UpgradeData.UpgradeType upgrade_type);
    }
}
