/*
 * Sponsor info with an id that also names a car model.
 */
using DORNEMEX;
using DORNEMEX.UI;

public interface IPrimarySponsorInfo : ISponsorInfo, IIdResourceType<SponsorId>
{
	DORNEMEX.DriverData.CarModel carModel
	{
		get;
	}
}
