/// <summary>
/// Quick race setup that takes the number of players.
/// </summary>
public interface IQuickRace
{
	void SetPlayerCount(int player_cnt);
}
