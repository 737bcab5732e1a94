/// <summary>
/// Spotter record that exposes only its name.
/// </summary>
public interface ISpotterInfo
{
	string spotterName
	{
		get;
	}
}
