using System.Collections.Generic;

namespace DORNEMEX.GameState
{
	/// <summary>
	/// Builds the field of cars for the offline modes.
	/// </summary>
	public static class CarListUtility
	{
		/// <summary>
		/// The ids of the list not in exclude, in random order.
		/// </summary>
		public static List<PersonaId> GetRandomizedPersonaListExcluding(IPersonaList persona_list, List<PersonaId> exclude)
		{
			List<PersonaId> ids = new List<PersonaId>();
			for (int i = 0; i < persona_list.Count; ++i)
			{
				if (!exclude.Contains(persona_list[i].id))
				{
					ids.Add(persona_list[i].id);
				}
			}
			for (int i = ids.Count - 1; i > 0; --i)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				PersonaId swap = ids[i];
				ids[i] = ids[j];
				ids[j] = swap;
			}
			return ids;
		}

		/// <summary>
		/// The persona's car for the event, or its default car when the event has none or no event
		/// is given; INVALID_ID while no appearances are loaded.
		/// </summary>
		public static CarAppearanceId GetAppearanceIdSafely(PersonaId persona_id, EventId event_id)
		{
			if (!DORNEMEX.Types.Singleton<CarAppearanceManager>.isInstantiated)
			{
				return CarAppearanceId.INVALID_ID;
			}
			CarAppearanceId id = event_id != null ? CarAppearanceManager.GetEventCarAppearanceForPersona(persona_id, event_id) : null;
			return id ?? CarAppearanceManager.GetDefaultCarAppearanceForPersona(persona_id);
		}

		/// <summary>
		/// The players' cars first, then randomly chosen other personas of the list until there are
		/// car_count cars; the other cars are numbered from participant 0.
		/// </summary>
		public static List<CarEntry> MakeSimpleCarList(int car_count, CarPassport[] players, IPersonaList persona_list)
		{
			List<CarEntry> cars = new List<CarEntry>();
			List<PersonaId> player_ids = new List<PersonaId>();
			for (int i = 0; i < players.Length; ++i)
			{
				cars.Add(new PlayerCarEntry(i, players[i]));
				player_ids.Add(players[i].persona_id);
			}
			List<PersonaId> others = GetRandomizedPersonaListExcluding(persona_list, player_ids);
			for (int i = 0; i < others.Count && cars.Count < car_count; ++i)
			{
				cars.Add(new AICarEntry(new CarPassport(others[i], new ParticipantId(i), GetAppearanceIdSafely(others[i], null))));
			}
			return cars;
		}
	}
}
