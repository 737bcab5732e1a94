using System.Collections.Generic;

/// <summary>
/// The cars of the current race, in physics car order: the racing cars (players and others) first,
/// then the pace car. Car indices everywhere in the race are indices into this list.
/// </summary>
public class CarList
{
	static CarList g_global;

	List<CarEntry> m_cars = new List<CarEntry>();
	int m_racing_car_count;

	public static CarList GetGlobal()
	{
		if (g_global == null) g_global = new CarList();
		return g_global;
	}

	/// <summary>
	/// Replaces the field with the participants in their order, and the pace car after them.
	/// </summary>
	public void SetParticipants(List<CarEntry> participants)
	{
		m_cars = new List<CarEntry>(participants);
		m_racing_car_count = m_cars.Count;
		m_cars.Add(new PaceCarEntry());
	}

	/// <summary>
	/// A test field for a scene run on its own: num_humans players with the player personas, then
	/// num_ai other personas of the game's list.
	/// </summary>
	public void FabricateNewCarList(int num_ai, int num_humans)
	{
		var players = new CarPassport[num_humans];
		for (int i = 0; i < num_humans; ++i)
		{
			PersonaId pid = ChampionshipPersonaList.GetPlayerPersonaId(i);
			players[i] = new CarPassport(pid, ParticipantId.QUICKRACE_PLAYER_ID[i], DORNEMEX.GameState.CarListUtility.GetAppearanceIdSafely(pid, null));
		}
		DORNEMEX.IPersonaList personas = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().personaList;
		SetParticipants(DORNEMEX.GameState.CarListUtility.MakeSimpleCarList(num_ai + num_humans, players, personas));
	}

	public int Count()
	{
		return m_cars.Count;
	}

	public CarEntry this[int car_idx]
	{
		get { return m_cars[car_idx]; }
	}

	public int GetRacingCarCount()
	{
		return m_racing_car_count;
	}

	public int CountPlayers()
	{
		int n = 0;
		foreach (CarEntry e in m_cars) if (e.IsPlayerCar()) ++n;
		return n;
	}

	/// <summary>
	/// The car index of player player_idx, or -1 when there is none.
	/// </summary>
	public int GetPlayerCarNumber(int player_idx)
	{
		for (int i = 0; i < m_cars.Count; ++i)
		{
			PlayerCarEntry p = m_cars[i] as PlayerCarEntry;
			if (p != null && p.player_idx == player_idx) return i;
		}
		return -1;
	}

	/// <summary>
	/// The entry of player player_idx, or null when there is none.
	/// </summary>
	public CarEntry GetPlayerCar(int player_idx)
	{
		int i = GetPlayerCarNumber(player_idx);
		return i < 0 ? null : m_cars[i];
	}
}
