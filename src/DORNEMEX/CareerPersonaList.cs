/*
 * Builds the persona list for a career race. The career player persona sits at index 0, followed
 * by the league's career personas with some left out. One constructor drops the single persona
 * with the lowest AI chase weight. The other drops every persona whose default car appearance
 * equals a given appearance. The same object also serves as the selected-driver source and returns
 * one career driver info for every player index and league. SetPlayerCarNumber changes the number
 * the player persona reports.
 */
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;

namespace DORNEMEX {
	public class CareerPersonaList : SimplePersonaList, ISelectedDrivers {
		/// <summary>
		/// Reports the career persona id and the career appearance id whatever player index or
		/// league is asked.
		/// </summary>
		private class CareerPlayerDriverInfo : ISelectedDriverInfo {
			public CareerPlayerDriverInfo() {
			}

			public PersonaId base_persona_id {
			  get {
					return PersonaId.CAREER_PERSONA_ID;
				}
			}

			public CarAppearanceId appearance_id {
			  get {
					return CarAppearanceId.CAREER_ID;
				}
			}
		}

		private class CareerPlayerPersona : IPersona {
			private int m_car_number;

			private IDriverVictoryInfo m_victory_info;
			/// <summary>
			/// Victory info is read from the career character state once, when the persona is
			/// built.
			/// </summary>
			public CareerPlayerPersona() {
				m_victory_info = new CustomDriverVictoryInfo(GameState.CareerCharacterState.GetCharacterState());
			}

			public void SetCarNumber(int n) {
				m_car_number = n;
			}

			/// <summary>
			/// Each name field reads player 0's name on every access, so a rename shows without
			/// rebuilding the list.
			/// </summary>
			private static string player_handle() {
				return GSProxy.GetPlayerName(0);
			}
			public PersonaId id {
				get { return PersonaId.CAREER_PERSONA_ID; }
			}
			public PersonaId assetId {
				get {
					return id;
				}
			}
			public string driverName {
				get {
					return player_handle();
				}
			}
			public string firstName {
				get {
					return string.Empty;
				}
			}
			public string lastName {
				get {
					return player_handle();
				}
			}
			public string twitterHandle {
				get {
					return "@" + player_handle();
				}
			}
			public bool isVerifiedPlayer {
				get {
					return false;
				}
			}
			public string homeTown {
				get {
					return "####INVALID####";
				}
			}
			public int carNumber {
				get {
					return m_car_number;
				}
			}
			public string carNumberString {
				get {
					return m_car_number.ToString();
				}
			}
			public AISkill aiSkill {
				get {
					return new AISkill(0, 0, 0, 0, 200);
				}
			}
			public IDriverVictoryInfo driverVictoryInfo {
				get {
					return m_victory_info;
				}
			}
		}

		private CareerPlayerDriverInfo m_driver_info;
		private CareerPlayerPersona m_player_persona;
		private List<IPersona> m_list;

		/// <summary>
		/// Index 0 holds the player persona, followed by the league's career personas minus the one
		/// with the lowest chase weight.
		/// </summary>
		public CareerPersonaList(LeagueType league) : base(null) {
			m_driver_info = new CareerPlayerDriverInfo();
			m_player_persona = new CareerPlayerPersona();
			m_list = new List<IPersona>();
			m_list.Add(m_player_persona);
			add_career_personas_minus_lowest_chase_ranked_driver(league);
			SetList(m_list);
		}

		public CareerPersonaList(LeagueType league, CarAppearanceId car_appearance_to_remove) : base(null) {
			m_driver_info = new CareerPlayerDriverInfo();
			m_player_persona = new CareerPlayerPersona();
			m_list = new List<IPersona>();
			m_list.Add(m_player_persona);
			add_career_personas_minus_player_car(league, car_appearance_to_remove);
			SetList(m_list);
		}

		// Seriously, this sucks. Its the only way to get this logic to work across all other league types without some core refactoring.

		// Adds the league's persona list, but removes a person based on the lowest chase ranking.
		private void add_career_personas_minus_lowest_chase_ranked_driver(LeagueType league) {
			// The league list must hold at least one persona; otherwise the index stays -1 and
			// RemoveAt throws. Ties keep the earliest match: weights [5, 3, 3] pick league index
			// 1, which is removed at list index 2.
			IPersonaList personas_in_league = LeagueManager.Instance.GetLeagueDataProvider(league).careerPersonaList;
			int lowest_chase_weight = int.MaxValue;
			int lowest_ranked_index = -1;
			for (int i = 0; i < personas_in_league.Count; i++) {
				m_list.Add(personas_in_league[i]);
				if (personas_in_league[i].aiSkill.chaseWeight < lowest_chase_weight) {
					lowest_chase_weight = personas_in_league[i].aiSkill.chaseWeight;
					lowest_ranked_index = i + 1; // Adjust since we're starting to count in the middle of the list (need to account for the player persona)
				}
			}
			m_list.RemoveAt(lowest_ranked_index);
		}

		private void add_career_personas_minus_player_car(LeagueType league, CarAppearanceId car_appearance_to_remove) {
			IPersonaList personas_in_league = LeagueManager.Instance.GetLeagueDataProvider(league).careerPersonaList;
			for (int i = 0; i < personas_in_league.Count; i++) {
				// A persona is left out when its default appearance equals the given one, so
				// several personas or none may be dropped.
				CarAppearanceId appearance_id = CarAppearanceManager.GetDefaultCarAppearanceForPersona(personas_in_league[i].id);
				if (appearance_id != car_appearance_to_remove) {
					m_list.Add(personas_in_league[i]);
				}
			}
		}

		public void SetPlayerCarNumber(int n) {
			m_player_persona.SetCarNumber(n);
		}

		ISelectedDriverInfo ISelectedDrivers.this[int player_idx] {
			get {
				return m_driver_info;
			}
		}

		ISelectedDriverInfo ISelectedDrivers.GetForLeague(LeagueType t, int player_idx) {
			return m_driver_info;
		}

		void ISelectedDrivers.Set(int player_idx,PersonaId p, CarAppearanceId c) {
		}
	}
}
