/*
 * Base sponsor contract: an id and a base name.
 */
using DORNEMEX;

public interface ISponsorInfo : IIdResourceType<SponsorId>
{
	string baseName
	{
		get;
	}
}
