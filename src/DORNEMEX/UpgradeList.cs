/*
 * Wraps an UpgradeResourceList as a list of UpgradeInfo looked up by UpgradeId, and adds a count
 * of upgrades per type.
 */
using DORNEMEX.UpgradeData;
namespace DORNEMEX
{
    public class UpgradeList : IdDataList<UpgradeResourceList, UpgradeInfo, IUpgradeInfo, UpgradeId>, IUpgradeList
    {
        public UpgradeList(UpgradeResourceList url) : base(url) { }
        /// <summary>
        /// Linear scan over all upgrades; returns 0 when none match.
        /// </summary>
        public int FindCountByUpgradeType(UpgradeType upgrade_type)
        {
            int count = 0;
            foreach( UpgradeInfo upgrade in this)
            {
                if( upgrade.type == upgrade_type )
                {
                    count++;
                }
            }
            return count;
            
        }
    }//UpgradeList

}//DORNEMEX
