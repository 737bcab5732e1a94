/// <summary>
/// Tier of secondary sponsors with the fans required to reach it.
/// </summary>
public interface ISecondarySponsorLevel
{
	ISecondarySponsorInfo[] sponsors
	{
		get;
	}

	int fansRequired
	{
		get;
	}
}
