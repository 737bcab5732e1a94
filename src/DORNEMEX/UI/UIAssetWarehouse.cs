/// @file UIAssetWarehouse.cs
/// @ingroup DORNEMEX_UI

using DORNEMEX.GameState;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.UI
{
	/// @class UIAssetWarehouse
	/// @ingroup DORNEMEX_UI
	/// @brief Keeps track of which images to use for different events

	public class UIAssetWarehouse : MonoSingleton<UIAssetWarehouse>
	{
        /// <summary>
        /// One look for the race status button. One copy is used for events in a chase bracket and
        /// the other for all other events.
        /// </summary>
        [System.Serializable]
		struct UIAssets
		{
            public Sprite race_status_button_sprite;
            public Color race_status_button_title_color;
            public Color race_status_button_text_color;
            public Sprite race_status_logo_bg_sprite;
        };
        /// <summary>
        /// Picked when event_idx_should_show_chase_graphics returns true; m_nochase_assets is
        /// picked otherwise.
        /// </summary>
        [SerializeField] UIAssets m_chase_assets;
        [SerializeField] UIAssets m_nochase_assets;

        [SerializeField] private Sprite chiefHeadshot;
        [SerializeField] private Sprite managerHeadshot;
        [SerializeField] private Sprite nascarOfficial;
        /// <summary>
        /// GetManufacturerLogo indexes this array directly, so an index outside it throws
        /// IndexOutOfRangeException.
        /// </summary>
        [SerializeField] private Sprite[] manufacturerLogos;
        /// <summary>
        /// Read by index through GetFakeCareerEvent, with the same bounds rule as
        /// manufacturerLogos.
        /// </summary>
        [SerializeField] private EventInfo[] fakeCareerEvents;
        [SerializeField] private Sprite additionalPacksIcon;
		[SerializeField] private Sprite femaleCustomHeadShot;
		[SerializeField] private Sprite maleCustomHeadshot;
		[SerializeField] private Sprite genericCustomTeamLogo;
		[SerializeField] private Sprite genericCarNumberIcon;
        
		/// <summary>
		/// Works from the current season's progress. It returns true only when the season has a
		/// chase, the event's bracket is a chase bracket and the player has reached the chase.
		/// </summary>
		static bool event_idx_should_show_chase_graphics( int event_idx )
		{
			ISeasonProgress season_progress = DORNEMEX.GameState.GSProxy.gameState.GetSeasonProgress();
			ISeasonInfo season_info = season_progress.GetSeasonInfo();

			if ( season_info.hasChase )
			{
                bool reached_chase;

				if ( season_progress.IsSeasonFinished() )
				{
                    // Once the season is finished, the index passed in is replaced by the last
                    // event's, so every event asked about then gets the same answer.
                    event_idx = season_info.seasonEventList.Count - 1;
                    ISPParticipantSeasonInfo psi = season_progress.GetParticipantSeasonInfo( season_progress.GetPlayerParticipantId() );
					reached_chase = ( psi.furthestBracketReachedIdx == season_info.seasonEventList[event_idx].seasonBracketIdx );
				}
				else
				{
					// Reached is measured at the current event, not at event_idx. For example,
					// while the current event is 0 this is true at once, so only the asked event's
					// isChase flag decides.
					reached_chase =	( season_progress.GetCurrentEventIdx() == 0 ) ||
									( season_progress.GetParticipantSeasonInfo( season_progress.GetPlayerParticipantId() ).furthestBracketReachedIdx == season_info.seasonEventList[ season_progress.GetCurrentEventIdx() ].seasonBracketIdx );
				}

				// The bracket is looked up through the event:
				// seasonEventList[event_idx].seasonBracketIdx indexes seasonBracketList, and that
				// bracket's isChase flag must hold as well.
				return	season_info.seasonBracketList[ season_info.seasonEventList[ event_idx ].seasonBracketIdx ].isChase &&
						reached_chase;
			}

			return false;
		}

		/// <summary>
		/// This form looks a season up by id in the championship list. It checks only whether the
		/// event's bracket is a chase bracket; player progress plays no part.
		/// </summary>
		static bool event_idx_should_show_chase_graphics( SeasonId season_id, int event_idx )
		{
			ISeasonList season_list = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().championshipSeasonList;
			ISeasonInfo season_info = season_list.GetById( season_id );
			
			if ( season_info.hasChase )
			{
				return season_info.seasonBracketList[ season_info.seasonEventList[ event_idx ].seasonBracketIdx ].isChase;
			}

			return false;
		}

		/// <summary>
		/// UIAssets is a struct, so both asset_set overloads return a copy of the serialized set,
		/// and changes to it are not stored.
		/// </summary>
		static UIAssets		asset_set_for_event_idx( int event_idx )
		{
			return event_idx_should_show_chase_graphics( event_idx ) ? Instance.m_chase_assets : Instance.m_nochase_assets;
		}

		static UIAssets		asset_set_for_event_idx( SeasonId season_id, int event_idx )
		{
			return event_idx_should_show_chase_graphics( season_id, event_idx ) ? Instance.m_chase_assets : Instance.m_nochase_assets;
		}

		/// <summary>
		/// Each race status getter below reads one field from the set chosen by the matching
		/// overload. The int-only forms depend on the current season's progress.
		/// </summary>
		public static Sprite GetRaceStatusButtonTopGraphic( int event_idx )
		{
			return asset_set_for_event_idx( event_idx ).race_status_button_sprite;
		}

		public static Sprite GetRaceStatusButtonTopGraphic( SeasonId season_id, int event_idx )
		{
			return asset_set_for_event_idx( season_id, event_idx ).race_status_button_sprite;
		}

		public static Color GetRaceStatusButtonTrackTextColor( int event_idx )
		{
			return asset_set_for_event_idx( event_idx ).race_status_button_text_color;
		}

		public static Color GetRaceStatusButtonTrackTextColor( SeasonId season_id, int event_idx )
		{
			return asset_set_for_event_idx( season_id, event_idx ).race_status_button_text_color;
		}

		public static Color GetRaceStatusButtonTitleColor( int event_idx )
		{
			return asset_set_for_event_idx( event_idx ).race_status_button_title_color;
		}

		public static Color GetRaceStatusButtonTitleColor( SeasonId season_id, int event_idx )
		{
			return asset_set_for_event_idx( season_id, event_idx ).race_status_button_title_color;
		}

		public static Sprite GetRaceStatusButtonLogoBoxBackground( int event_idx )
		{
			return asset_set_for_event_idx( event_idx ).race_status_logo_bg_sprite;
		}

		public static Sprite GetRaceStatusButtonLogoBoxBackground( SeasonId season_id, int event_idx )
		{
			return asset_set_for_event_idx( season_id, event_idx ).race_status_logo_bg_sprite;
		}

		/// <summary>
		/// The remaining getters return serialized fields of Instance as they are, with no fallback
		/// when a field is unassigned.
		/// </summary>
		public static Sprite GetCrewChiefHeadshot()
		{
			return Instance.chiefHeadshot;
		}

		public static Sprite GetRaceManagerHeadshot()
		{
			return Instance.managerHeadshot;
		}
        
		public static Sprite GetNascarOfficialHeadshot()
		{
			return Instance.nascarOfficial;
		}

		public static Sprite GetManufacturerLogo(int index)
		{
			return Instance.manufacturerLogos[index];
		}

		public static EventInfo GetFakeCareerEvent(int index)
		{
			return Instance.fakeCareerEvents[index];
		}

		public static Sprite GetAdditionalPackIcon()
		{
			return Instance.additionalPacksIcon;
		}

		public static Sprite GetFemaleCustomHeadshot()
		{
			return Instance.femaleCustomHeadShot;
		}

		public static Sprite GetMaleCustomHeadshot()
		{
			return Instance.maleCustomHeadshot;
		}

		public static Sprite GetCustomTeamLogo()
		{
			return Instance.genericCustomTeamLogo;
		}

		public static Sprite GetGenericCarNumberIcon()
		{
			return Instance.genericCarNumberIcon;
		}
		
    }
}
