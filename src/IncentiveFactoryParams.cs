/*
 * Plain struct carrying an offer list and a payout schedule for each of the cup, xfinity and truck
 * fields, six references in all.
 */
using DORNEMEX;

public struct IncentiveFactoryParams
{
	public IIncentiveOfferList cupIncentiveOfferList;
	public IIncentiveOfferList xfinityIncentiveOfferList;
	public IIncentiveOfferList truckIncentiveOfferList;

	public IIncentivePayoutSchedule cupIncentivePayoutSchedule;
	public IIncentivePayoutSchedule xfinityIncentivePayoutSchedule;
	public IIncentivePayoutSchedule truckIncentivePayoutSchedule;
}
