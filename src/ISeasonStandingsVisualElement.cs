/// <summary>
/// Standings display that reports whether the player has been sorted in yet and can be asked to
/// skip its animation.
/// </summary>
public interface ISeasonStandingsVisualElement
{
	bool IsPlayerSortedIntoStandings();
	void PleaseSkipAnimation();
}
