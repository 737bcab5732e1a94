/*
 * Holds the data for one multiplayer lobby row and exposes it through the generic getters of
 * AMachListDataElement, so list elements can read lobby fields as titles, labels, ints and bools.
 * Two constructors take every field, and one of them also passes enabled, selectable and visible
 * to the base. The parameterless form builds a blank placeholder row. Nothing in this class
 * changes the fields after construction.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class MultiplayerLobbyListRowDataElement : AMachListDataElement
	{
		private string m_id;
		private Sprite m_league_logo;
		private string m_type;
		private string m_race_status;
		private string m_category;
		private string m_current_track;
		private string m_length;
		private int m_wear_factor;
		private int m_current_player_count;
		private int m_max_player_count;
		private string m_host_name;
		private bool m_host_is_verified;
		private bool m_has_chat;
		private bool m_has_ai;
		private bool m_is_advanced;
		private bool m_allows_custom;
		private bool m_is_locked;
		private bool m_has_stages;
		private bool m_has_flags;


		/// <summary>
		/// Leaves the enabled, selectable and visible flags to the base class's parameterless
		/// constructor.
		/// </summary>
		public MultiplayerLobbyListRowDataElement(Sprite league, 
			string lobby_type,
			string race_status,
			string lobby_category,
			string current_track, 
			string race_length, 
			int wear_factor, 
			int current_player_count,
			int max_player_count,
			string host_name,
			bool host_is_verified,
			bool has_chat,
			bool has_ai,
			bool is_advanced,
			bool allows_custom,
			bool is_locked,
			bool has_flags, 
			bool has_stages,
			string id)
		{
			m_league_logo = league;
			m_type = lobby_type;
			m_race_status = race_status;
			m_category = lobby_category;
			m_current_track = current_track;
			m_length = race_length;
			m_wear_factor = wear_factor;
			m_current_player_count = current_player_count;
			m_max_player_count = max_player_count;
			m_host_name = host_name;
			m_host_is_verified = host_is_verified;
			m_has_ai = has_ai;
			m_has_chat = has_chat;
			m_allows_custom = allows_custom;
			m_has_flags = has_flags;
			m_has_stages = has_stages;
			m_is_advanced = is_advanced;
			m_is_locked = is_locked;
			m_id = id;
		}

		/// <summary>
		/// Assigns the same fields as the constructor above, plus explicit enabled, selectable and
		/// visible flags for the base.
		/// </summary>
		public MultiplayerLobbyListRowDataElement(Sprite league, 
			string lobby_type,
			string race_status,
			string lobby_category,
			string current_track, 
			string race_length, 
			int wear_factor, 
			int current_player_count,
			int max_player_count,
			string host_name,
			bool host_is_verified,
			bool has_chat,
			bool has_ai,
			bool is_advanced,
			bool allows_custom,	
			bool is_locked,
			bool has_flags,
			bool has_stages,
			string id, 
			bool is_enabled, 
			bool is_selectable, 
			bool is_visible) :
			base(is_enabled, is_selectable, is_visible)
		{
			m_league_logo = league;
			m_type = lobby_type;
			m_race_status = race_status;
			m_category = lobby_category;
			m_current_track = current_track;
			m_length = race_length;
			m_wear_factor = wear_factor;
			m_current_player_count = current_player_count;
			m_max_player_count = max_player_count;
			m_host_name = host_name;
			m_host_is_verified = host_is_verified;
			m_has_ai = has_ai;
			m_has_chat = has_chat;
			m_allows_custom = allows_custom;
			m_has_flags = has_flags;
			m_has_stages = has_stages;
			m_is_advanced = is_advanced;
			m_is_locked = is_locked;
			m_id = id;
		}

		/// <summary>
		/// Placeholder row: strings are null, counts are -1 and the id is "BlankLobby". By default
		/// it is visible but neither enabled nor selectable, so a list can show an empty slot that
		/// cannot be chosen.
		/// </summary>
		public MultiplayerLobbyListRowDataElement(bool is_enabled = false, bool is_selectable = false, bool is_visible = true) : 
			base(is_enabled, is_selectable, is_visible)
		{
			m_league_logo = null;
			m_type = null;
			m_race_status = null;
			m_category = null;
			m_current_track = null;
			m_length = null;
			m_wear_factor = -1;
			m_current_player_count = -1;
			m_max_player_count = -1;
			m_host_name = null;
			m_host_is_verified = false;
			m_has_ai = false;
			m_has_chat = false;
			m_allows_custom = false;
			m_has_flags = false;
			m_has_stages = false;
			m_is_advanced = false;
			m_is_locked = false;
			m_id = "BlankLobby";
		}


		public override string GetId()
		{
			return m_id;
		}

		public override Sprite GetImage()
		{
			return m_league_logo;
		}

		/// <summary>
		/// Getter mapping: Title is the lobby type, SubHeading the race status, Label the category,
		/// Label2 the track, Label3 the race length and Label4 the host name.
		/// </summary>
		public override string GetTitle()
		{
			return m_type;
		}

		public override string GetSubHeading()
		{
			return m_race_status;
		}

		public override string GetLabel()
		{
			return m_category;
		}

		public override string GetLabel2()
		{
			return m_current_track;
		}

		public override string GetLabel3()
		{
			return m_length;
		}


		/// <summary>
		/// Int2 is the wear factor, Int3 the current player count and Int4 the maximum player
		/// count; GetInt is not overridden here. On a blank row each of these three reads -1.
		/// </summary>
		public override int GetInt2()
		{
			return m_wear_factor;
		}

		public override int GetInt3()
		{
			return m_current_player_count;
		}

		public override int GetInt4()
		{
			return m_max_player_count;
		}

		public override string GetLabel4()
		{
			return m_host_name;
		}

		/// <summary>
		/// The bools read, in order: host verified, chat, AI, advanced, custom allowed, flags,
		/// stages, locked. Among the constructor parameters is_locked comes before has_flags and
		/// has_stages, yet it is read last, through GetBool8.
		/// </summary>
		public override bool GetBool()
		{
			return m_host_is_verified;
		}

		public override bool GetBool2()
		{
			return m_has_chat;
		}

		public override bool GetBool3()
		{
			return m_has_ai;
		}

		public override bool GetBool4()
		{
			return m_is_advanced;
		}

		public override bool GetBool5()
		{
			return m_allows_custom;
		}

		public override bool GetBool6()
		{
			return m_has_flags;
		}

		public override bool GetBool7()
		{
			return m_has_stages;
		}

		public override bool GetBool8()
		{
			return m_is_locked;
		}
	}
}
