/*
 * Id-keyed upgrade: type, sort value, price, full and short names, benefit and description text, a
 * prerequisite upgrade id with a hasPrerequisite flag, and the car deltas it carries.
 */
using DORNEMEX;

public interface IUpgradeInfo : IIdResourceType<UpgradeId>
{
	DORNEMEX.UpgradeData.UpgradeType type
	{
		get;
	}
	
	int sortValue
	{
		get;
	}
	
	int price
	{
		get;
	}
	
	string upgradeName
	{
		get;
	}

	string shortName
	{
		get;
	}

	string displayBenefit
	{
		get;
	}

	string displayDescription
	{
		get;
	}
	
	bool hasPrerequisite
	{
		get;
	}
	
	UpgradeId prerequisite
	{
		get;
	}
	
	DORNEMEX.UpgradeData.ICarUpgradeDeltas upgradeDeltas
	{
		get;
	}
}
