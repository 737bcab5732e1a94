/*
 * Builds a championship field in two parts. The chosen player personas come first, in selection
 * order, each wrapped as a player persona. Every league persona not among the selections follows.
 * Each update clears the list and rebuilds it from the league data.
 */
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.Types;

public class ChampionshipPersonaList : SimplePersonaList {
	/// <summary>
	/// The list stays null until UpdatePlayerSelection runs, so Count and the indexer need that
	/// call first.
	/// </summary>
	public ChampionshipPersonaList() : base(null) { }

	public ChampionshipPersonaList(PersonaId base_persona_id) : base(null) {
		UpdatePlayerSelection(new PersonaId[] { base_persona_id });
	}

	private static int find_persona_id(PersonaId[] l, PersonaId id) {
		for (int i = 0; i < l.Length; i++) {
			if (l[i] == id) {
				return i;
			}
		}
		return -1;
	}

	private static void update_persona_list(List<IPersona> dst, PersonaId[] base_persona_id) {
		dst.Clear();
		var personas = GameDataManager.GetLeagueData().personaList;
		// First iterate through the base_persona_id and add them in the correct order - the three player personas.
		for (int i = 0; i < base_persona_id.Length; i++) {
			PersonaId id = base_persona_id[i];
			IPersona persona;
			// The custom player id gets a new custom persona. Any other id is looked up in the
			// league list, and an id missing there is wrapped as null.
			if (id == PersonaId.CUSTOM_PLAYER_ID) {
				persona = new CustomPlayerPersona();
			} else {
				persona = personas.GetById(id);
			}
			// Player index i takes the i-th custom persona id, so the selection can hold no more
			// entries than that id list.
			dst.Add(new PlayerPersona(GetPlayerPersonaId(i), i, persona));
		}
		// Now iterate through the other personas, and add them
		for (int i = 0; i < personas.Count; i++) {
			IPersona persona = personas[i];
			// Example: selections [A, custom] over league [A, B, C] yield player 0 wrapping A,
			// player 1 wrapping the custom persona, then B and C.
			int idx = find_persona_id(base_persona_id, persona.id);
			if (idx != -1) {
				continue;
			}
			dst.Add(persona);
		}
	}

	private static List<IPersona> make_persona_list(PersonaId[] base_persona_ids) {
		List<IPersona> l = new List<IPersona>();
		update_persona_list(l, base_persona_ids);
		return l;
	}

	public void UpdatePlayerSelection(PersonaId[] base_persona_ids) {
		SetList(make_persona_list(base_persona_ids));
	}

	private void on_league_change(PersonaId[] base_persona_ids) {
		SetList(make_persona_list(base_persona_ids));
	}

	public static PersonaId GetPlayerPersonaId(int player_idx) {
		return PersonaId.CustomPersonaIds[player_idx];
	}
}
