/// <summary>
/// Three offer classes numbered from 0: IOC_RANK_A is 0, IOC_RANK_B 1 and IOC_RANK_C 2.
/// </summary>
public enum IncentiveOfferClass
{
	IOC_RANK_A = 0,
	IOC_RANK_B,
	IOC_RANK_C
}
