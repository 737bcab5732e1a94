/*
 * Looks up incentive offer info by id in the game data provider that the global game state proxy
 * returns, fetching the provider again on every call rather than caching it.
 */
using DORNEMEX;

namespace DORNEMEX.GameState
{
	public static class IncentiveOfferListUtil
	{
		private static IGameDataProvider get_data_provider()
		{
			return GameState.GSProxy.gameState.GetGameDataProvider();
		}
		
		public static IIncentiveOfferInfo GetIncentiveOfferInfo(IncentiveOfferId incentive_offer_id)
		{
			IDataList<IIncentiveOfferInfo, IncentiveOfferId> incentive_offer_list = get_data_provider().incentiveOfferList;
			return incentive_offer_list.GetById(incentive_offer_id);
		}
	}
}
