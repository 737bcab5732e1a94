/*
 * Supplies the game-state services for a networked race. A net game model created in the
 * constructor is shared with a nested data provider and also builds the car list, so both read the
 * same session. Driver selection uses a one-player persona list that is refreshed when the league
 * changes, while stage results and rolling-season tracking use simple local instances. The nested
 * provider takes its persona list from the net model when one is present and otherwise from the
 * current league, and reports no team, hot-seat or incentive data.
 */
using System.Collections.Generic;
using DORNEMEX.UI.PaintKitTextureBuilder;

namespace DORNEMEX.GameState
{
	public class MultiplayerGameState : BaseGameState
	{
		private INetGameModel m_net_game_model;
		private MultiplayerGameDataProvider m_data_provider;
		private ISettingsOverrider m_settings_overrider;
		private QuickRacePersonaList m_player_drivers;
		private IStageResultHandler m_stage_result_handler;
		private IRollingSeasonTracker m_rolling_season_tracker = new RollingSeasonTracker();
		
		public MultiplayerGameState()
		{
			m_net_game_model = new NetGameModel();
			m_data_provider = new MultiplayerGameDataProvider(m_net_game_model);
			m_settings_overrider = new SettingsOverrider();
			m_stage_result_handler = new SimpleStageResultHandler();
			// One slot, so player index 0 is the only valid index into this selection.
			m_player_drivers = new QuickRacePersonaList(1);
		}

		public override INetGameModel GetNetGameModel()
		{
			return m_net_game_model;
		}

		public override IGameDataProvider GetGameDataProvider()
		{
			return m_data_provider;
		}

		public override ISettingsOverrider GetSettingsOverrider()
		{
			return m_settings_overrider;
		}
	
		public override ISelectedDrivers GetSelectedDrivers()
		{
			return m_player_drivers;
		}

		public override List<CarEntry> MakeCarList()
		{
			return m_net_game_model.GetCarList();
		}

		public override IStageResultHandler GetStageResultHandler()
		{
			return m_stage_result_handler;
		}

		public override IRollingSeasonTracker GetRollingSeasonTracker()
		{
			return m_rolling_season_tracker;
		}

		public override string GetAnalyticsName()
		{
			return "multiplayer";
		}

		public override void OnLeagueChanged()
		{
			m_player_drivers.OnLeagueChanged();
		}
		
		// ------------------------------------------------------------------------------------------
		// private classes
		
		private class MultiplayerGameDataProvider : BaseGameDataProvider
		{
			private INetGameModel m_ngm;
			
			public MultiplayerGameDataProvider( INetGameModel m )
			{
				m_ngm = m;
			}

			override public IPersonaList personaList
			{
				get
				{
					// A null result from the net model means it has no persona list to offer; the
					// fallback keeps persona lookups working by using the current league's list
					// instead.
					IPersonaList pl = m_ngm.GetPersonaList();
					if( pl != null )
						return pl;
					
					return DORNEMEX.Types.BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider().personaList;
				}
			}
			
			/// <summary>
			/// This getter and the five after it return null, so code that uses this provider in
			/// multiplayer must handle absent teams, hot-seat and incentive data.
			/// </summary>
			override public ITeamList teamList
			{
				get { return null; }
			}
			
			override public IEventList hotSeatSchedule
			{
				get { return null; }
			}
			
			override public IHotSeatList hotSeatList
			{
				get { return null; }
			}
			
			override public IIncentiveOfferList incentiveOfferList
			{
				get { return null; }
			}
			
			override public IIncentivePayoutSchedule incentivePayoutSchedule
			{
				get { return null; }
			}
			
			override public IIncentiveList incentiveList
			{
				get { return null; }
			}
		}//private class MultiplayerGameDataProvider : BaseGameDataProvider
	}
}
