using UnityEngine;
using System.Collections;
using DORNEMEX.Game;
using RaceResultsHandler = DORNEMEX.Game.RaceResultsHandler;
using DORNEMEX.GameState;
using DORNEMEX.NG;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using PhysType;
using System.Collections.Generic;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.UI.UIWorld;

#region Special Namespace Usages
using Common_MachBasicScreen = DORNEMEX.UI.Screens.Common_MachBasicScreen;
using Common_MachLeagueSelection = DORNEMEX.UI.Screens.Common_MachLeagueSelection;
using Common_MachDriverSelection = DORNEMEX.UI.Screens.Common_MachDriverSelection;
using Multiplayer_Home = DORNEMEX.UI.Screens.Multiplayer_Home;
using Multiplayer_MachLobbySelect = DORNEMEX.UI.Screens.Multiplayer_MachLobbySelect;
using Multiplayer_MachLobbyViewer = DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer;
using Multiplayer_RollingSeasonUpdate = DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate;
#endregion

namespace DORNEMEX.UI
{
	/// <summary>
	/// Drives the multiplayer menus as a state machine, running one screen per state until EXIT,
	/// then undoing any invitation or party it was handed on entry.
	/// </summary>
	public class MultiplayerRunner : AModeRunner
	{
		enum STATE
		{
			MULTIPLAYER_HOME,		// Multiplayer home state
			CONNECTION_POPUP,		// Connecting/login/signup dialogs are up...
			LOBBY_SELECT,			// Use picking a lobby.
			LOBBY_VIEWER,			//	ANd now they are in the lobby, showing details and waiting out the lobby
			ROLLING_SEASON_UPDATE,	// After a race, show rolling season data.
			RACE,					// Racing state
			LEAGUE_SELECTION,		// Selecting League (Cup, truck, or xfintiy
			DRIVER_SELECTION,       // This is to get the driver that they want to play.
			EXIT					// Exit this multiplayer shim
		}

		public override IEnumerator Run()
		{
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.MULTIPLAYER);

			bool did_connect = false;

			// Starts at the connection dialogs, so every other state can assume a connection
			// attempt has already succeeded.
			STATE state = STATE.CONNECTION_POPUP;

			INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
			nlm.Init();

			IPlatformInviteManager inv_man = PlatformProxy.platformUserFeatures.GetInviteManager();
			// Taken before any screen runs, so the cleanup after the loop touches only invites and
			// parties that were pending on entry, not ones that arrive later.
			bool had_party_on_enter = inv_man.HasParty();
			bool had_invite_on_enter = inv_man.HasInvitation();

			while ( state != STATE.EXIT )
			{
				switch( state )
				{
					case STATE.CONNECTION_POPUP:
					{
						var handler = new Common_MachBasicScreen.Multiplayer_ConnectionHandler();
						yield return MachUI.MachUIWindowManager.DoScreen( handler );
						var retval = handler.GetReturnValue();

						if ( retval.connected )
						{
							did_connect = true;

							if ( PlatformProxy.platformUserFeatures.GetInviteManager().HasInvitation() )
							{
								// When returning to a screen, the invitation is not handled here,
								// and the state chosen below depends only on whether a connection
								// already exists.
								if ( ! ApplicationState.ShouldReturnToScreen() )
								{
									yield return handle_invitation( nlm );
								}

								// A non-null connection means the invitation put the player into a
								// lobby, so the lobby select screen is skipped.
								var conn = nlm.Connection();
								if ( conn != null )
								{
									state = STATE.LOBBY_VIEWER;
								}
								else
								{
									// When we come back to lobby select, the MP content should all be loaded.
									state = STATE.LOBBY_SELECT;
								}
							}
							else
							{
								state = STATE.MULTIPLAYER_HOME;
							}
						}
						else
						{
							// Error occurred establishing a connection.  Exit out.
							state = STATE.EXIT;
						}
					}
					break;

					// In case we get them back here.
					case STATE.MULTIPLAYER_HOME:
					{
						var handler = new Multiplayer_Home.Multiplayer_HomeHandler();
						yield return MachUI.MachUIWindowManager.DoScreen( handler );
						var retVal = handler.GetReturnValue();
						switch( retVal.selection )
						{
							case Multiplayer_Home.Multiplayer_HomeReturn.ReturnValue.BACK:
								state = STATE.EXIT;
								break;
							case Multiplayer_Home.Multiplayer_HomeReturn.ReturnValue.DRIVER_SELECTION:
								state = STATE.LEAGUE_SELECTION;
								break;
							case Multiplayer_Home.Multiplayer_HomeReturn.ReturnValue.LOBBY_SELECTION:
								state = STATE.LOBBY_SELECT;
								break;
						}
					}
					break;

					case STATE.LEAGUE_SELECTION:
					{
						// DLC is refreshed before the league list is shown, so it can include
						// newly owned series.
						yield return DLCManager.UpdateDLC ();
						var handler = new Common_MachLeagueSelection.Common_MachLeagueSelectionHandler();
						yield return MachUI.MachUIWindowManager.DoScreen(handler);

						switch ( handler.GetReturnValue().selection )
						{
							case Common_MachLeagueSelection.Common_MachLeagueSelectionReturnValue.NONE:
								state = STATE.MULTIPLAYER_HOME;
								break;

							case Common_MachLeagueSelection.Common_MachLeagueSelectionReturnValue.CUP:
							case Common_MachLeagueSelection.Common_MachLeagueSelectionReturnValue.XFINITY:
							case Common_MachLeagueSelection.Common_MachLeagueSelectionReturnValue.TRUCK:
								yield return UIUtility.UI_SetCurrentLeague( handler.GetReturnValue().GetLeague() );
								state = STATE.DRIVER_SELECTION;
								break;
						}
					}
					break;

					case STATE.DRIVER_SELECTION:
					{
						// Multiplayer always picks the driver for the first local player.
						int player_idx = 0;
						var handler = new Common_MachDriverSelection.Common_MachDriverSelectionHandler( player_idx );
						yield return MachUI.MachUIWindowManager.DoScreen(handler);
						
						if (handler.GetReturnValue().selection == 
							Common_MachDriverSelection.Common_MachDriverSelectionReturn.ReturnValue.FORWARD)
						{
							// The chosen driver is saved before returning home, so it survives a
							// disconnect or quit.
							yield return MemCardSystem.Save();
							state = STATE.MULTIPLAYER_HOME;
						}
						else
						{
							state = STATE.LEAGUE_SELECTION;
						}
					}
					break;

					case STATE.LOBBY_SELECT:
					{
						// Each lobby starts a fresh rolling season, so standings from an earlier
						// lobby never mix in.
						clear_rolling_season();

						var handler = new Multiplayer_MachLobbySelect.Multiplayer_MachLobbySelectHandler();
						yield return MachUI.MachUIWindowManager.DoScreen(handler);
						Multiplayer_MachLobbySelect.Multiplayer_MachLobbySelectReturn retval = handler.GetReturnValue();

						if ( retval.joined_lobby )
						{
							// Player has joined a lobby.  Now, they'll be viewing the lobby options.
							state = STATE.LOBBY_VIEWER;
						}
						else if( retval.drop_out )
						{
							state = STATE.EXIT;
						}
						else
						{
							// no lobby selected, back out.
							state = STATE.MULTIPLAYER_HOME;
						}
					}
					break;

					case STATE.LOBBY_VIEWER:
					{
						// A party that was pending is invited into this lobby once; handle_party
						// clears it, so later visits do not invite again.
						if ( PlatformProxy.platformUserFeatures.GetInviteManager().HasParty() )
						{
							yield return handle_party( nlm.Connection() );
						}

						var handler = new Multiplayer_MachLobbyViewer.Multiplayer_MachLobbyViewerHandler();
						yield return MachUI.MachUIWindowManager.DoScreen( handler );
						Multiplayer_MachLobbyViewer.Multiplayer_MachLobbyViewerReturn retval = handler.GetReturnValue();
						if( retval.go_to_race )
						{
							state = STATE.RACE;
						}
						else if( retval.drop_out )
						{
							// player chose to quit the lobby.
							state = STATE.EXIT;
						}
						else
						{
							// disconnect from lobby and drop back to lobby select.
							state = STATE.LOBBY_SELECT;
						}
					}
					break;

					case STATE.ROLLING_SEASON_UPDATE:
					{
						var handler = new Multiplayer_RollingSeasonUpdate.Multiplayer_RollingSeasonUpdateHandler();
						yield return MachUI.MachUIWindowManager.DoScreen( handler );
						Multiplayer_RollingSeasonUpdate.Multiplayer_RollingSeasonUpdateReturn retval = handler.GetReturnValue();
						if( retval.drop_out )
						{
							// player chose to quit the lobby.  Go to exit.
							state = STATE.EXIT;
						}
						else if ( retval.disconnected )
						{
							// an error has occurred for which we force a disconnect.  Go to lobby select.
							state = STATE.LOBBY_SELECT;
						}
						else
						{
							// didn't join a lobby as appropriate.  Go 
							// back to the lobby viewer screen.
							state = STATE.LOBBY_VIEWER;
						}
					}
					break;

					case STATE.RACE:
					{
						var race_handler = new SimpleUIRaceEntryHandler();

						// If no race info can be cached, results, awards and standings are all
						// skipped, but the cache is still cleared below.
						if ( nlm.CacheRaceInfo() )
						{
							var eventInfo = EventListUtil.GetEventInfo( nlm.GetCachedGameInfo().eventId );

							// Enter the race.
							yield return UIRaceEntryPoint.DoRace( race_handler, eventInfo );
						
							// Do the race results handler.
							yield return DORNEMEXCoroutine<DORNEMEXCoroutineNoReturnVal>.Start( "MP:record_race_results",
														record_race_results( race_handler.results ) );
						
							// Do the rolling season stuff.
							yield return update_rolling_season( nlm, race_handler.results );
						}
						// Clear the local race info.
						nlm.ClearRaceInfoCache();


						// If they are still connected, then they are in a lobby.  Go to the Rolling Season Update
						if ( nlm.Connection() != null )
						{
							var lobbyInfo = nlm.Connection().GetInfo();
							// Only series that rotate events move to a next event, and only the
							// host sends it, so clients never reconfigure the session.
							if ( ! MultiplayerUtil.FindEventSetGivenId( lobbyInfo.eventSetId ).lockToSingleEvent )
							{
								if( MultiplayerUtil.IsLocalUserAlsoHost( nlm.Connection().GetUsers() ) )
								{
									// If I'm the host, I should advance the event.
									yield return advance_event( race_handler.results );
								}
							}
							
							state = STATE.ROLLING_SEASON_UPDATE;
						}
						// Otherwise they are kicked out of the lobby, or otherwise not in it.  Go back to lobby select
						else
						{
							state = STATE.LOBBY_SELECT;
						}
					}
					break;
				}
			}

			// Make sure the invite manager doesn't have what we gave it if we didn't accomplish anything.
			if ( had_invite_on_enter && ! did_connect && inv_man.HasInvitation() )
			{
				nlm.ConsumeInvitation( inv_man.GetInvitationId() );

				// Clear after successful consumption.
				inv_man.ClearInvitation();
			}

			if ( had_party_on_enter && inv_man.HasParty() )
			{
				inv_man.ClearParty();
			}

			// Clear the rolling season before we exit - avoids carrying state into the
			//	beat race after MP is left.
			IRollingSeasonTracker rst = GSProxy.gameState.GetRollingSeasonTracker();
			// The tracker may be null here; clear_rolling_season guards the same way.
			if ( rst != null ) { rst.Clear(); }

			nlm.Dispose();
		}

		/// <summary>
		/// Run as a named coroutine after each multiplayer race; the save comes last, so all stat
		/// and award changes above are stored together.
		/// </summary>
		private IEnumerator record_race_results( RaceResultsHandler raceReturn )
		{
			// Update player race data
			GSProxy.UpdateRaceCompleteData( raceReturn );

			// Clear the wins at track that are in the cachle because they need to be recalculated and this
			// is the best opportunity to do so.
 			GSProxy.ClearCacheWinsAtCurrentTrack();

			// Check for generic awards.
			AwardManager.CheckForGenericAwards( raceReturn.GetPlayerResult() );
			check_for_multiplayer_awards( raceReturn.GetPlayerResult() );

			// Profile bar needs updated after racing
			UIW_UIWorld.ProfileReturningFromRacing();

			yield return MemCardSystem.Save();
		}

		/// <summary>
		/// Returns null when there is no connection or no user is flagged local; the first local
		/// user found wins.
		/// </summary>
		private static INetUser get_local_user( INetGameConnection c )
		{
			if ( c == null ) { return null; }

			var users = c.GetUsers();

			for ( int i = 0; i < users.Count; ++i ) { if( users[i].isLocalUser ) { return users[i]; } }

			return null;
		}

		/// <summary>
		/// Results are added in finishing order, so the loop index is the finishing position, with
		/// 0 as the winner. Entries with an invalid participant id are skipped but keep their slot,
		/// so positions are not renumbered.
		/// </summary>
		private IEnumerator update_rolling_season( INetGameModel nlm,
													RaceResultsHandler raceReturn )
		{
			// Get the rolling season update ready...
			IRollingSeasonTracker rst = GSProxy.gameState.GetRollingSeasonTracker();
			rst.StartAddingResults();

			for ( int i = 0; i < raceReturn.GetResultCount(); ++i )
			{
				var res = raceReturn.GetResult( i );

				// Some are robots, and some have an invalid ID which we'll skip.
				if ( res.passport.participant_id != ParticipantId.INVALID_ID  )
				{
					rst.AddResult( res.passport.participant_id,
								   raceReturn.TrackId,
								   i,
								   GSProxy.gameState.GetStageResultHandler() );
				}
			}

			rst.FinishAddingResults();
			
			// Send the player's rolling season points back.
			if ( nlm != null )
			{
				var conn = nlm.Connection();

				if ( conn != null )
				{
					var lu = get_local_user( conn );

					if ( lu != null )
					{
						// Only this player's total is sent; each client reports its own points.
						int player_pts = rst.GetTotalPoints( lu.participantId );
						yield return conn.SetRollingPoints( player_pts );
					}
				}
			}
		}

		private void clear_rolling_season()
		{
			var rst = GSProxy.gameState.GetRollingSeasonTracker();

			if ( rst == null ) { return; }

			rst.Clear();
		}


		private void check_for_multiplayer_awards(PlayerRaceResult raceReturn)
		{
			if ( raceReturn.GetRacesIncrease() > 0 )
			{
				AwardManager.NotifyAwardCompleted( AwardType.RACE_MULTIPLAYER );
			}

			if ( raceReturn.GetWinsIncrease() > 0 )
			{
				AwardManager.NotifyAwardCompleted( AwardType.WIN_MULTIPLAYER_RACE );
			}
		}

		/// <summary>
		/// Picks the next event after the track just raced, in order of track name and then
		/// sortValue, wrapping around to the first event.
		/// </summary>
		private IEnumerator advance_event( RaceResultsHandler raceReturn )
		{
			INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
			var lobbyInfo = nlm.Connection().GetInfo();
			var eventSet = MultiplayerUtil.FindEventSetGivenId( lobbyInfo.eventSetId );

			if ( eventSet.lockToSingleEvent )
			{
				yield break;
			}

			IEventList eventList = eventSet.eventList;

			List<IEventInfo> list_of_events = new List<IEventInfo>();
			foreach( IEventInfo inf in eventList ) { list_of_events.Add( inf ); }

			// Sort the lists by track.
			list_of_events.Sort( Compare );

			int nextEventIndex = 0;

			for( int i = 0; i < list_of_events.Count; ++i )
			{
				// Once we find the track that they just left...
				if ( list_of_events[i].track.id == raceReturn.TrackId )
				{
					// Iterate until the track is different.
					int start_index = i;
					while( list_of_events[ i ].track.id == raceReturn.TrackId )
					{
						// Moves forward with wraparound. For example, with 4 events where the last
						// two share the finished track, i goes 2, 3, then 0, and event 0 is
						// chosen. If every event is on that one track, this loop stops after one full
						// pass and the same event is kept.
						i = i + 1 >= list_of_events.Count ? 0 : i + 1;

						// This is our new event.  Use it and stop.
						nextEventIndex = i;
						if ( i == start_index ) { break; }
					}
					break;
				}
			}

			// If the finished track is not in the list, nextEventIndex stays 0 and the first
			// sorted event is used.
			yield return set_event( list_of_events[nextEventIndex].id );
		}

		/// <summary>
		/// Keeps the session's race length, wear and flag settings and changes only the event.
		/// Stage settings are rebuilt for the new event's lap count.
		/// </summary>
		private IEnumerator set_event( EventId new_event_id )
		{
			INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
			if ( nlm == null ) { yield break; }

			INetGameConnection conn = nlm.Connection();
			if ( conn == null ) { yield break; }

			var param = new NGMSessionConfigureParams();
			    
			var info = conn.GetInfo();
			param.eventId = new_event_id;
			param.raceLength = info.raceLength;
			param.wearFactor = info.wearFactor;
			param.flagSetting = info.flagSetting;
			// Stages are rebuilt only when the current session uses more than one stage; otherwise
			// an empty configuration is sent.
			if ( info.stageCfg.stage_cnt > 1 )
			{
				IEventInfo inf = EventListUtil.GetEventInfo( param.eventId );
				int lap_cnt = MultiplayerUtil.GetLapCount( inf, param.raceLength );
				param.stageCfg = StageConfiguration.CreateFromEventInfo( inf, lap_cnt );
			}
			else
			{
				param.stageCfg = StageConfiguration.CreateEmpty();
			}

			// Not yielded; this coroutine does not wait for the server to reply.
			conn.ConfigureSession( param ); // Sends to server
		}

		private IEnumerator handle_invitation( INetGameModel ngm )
		{
			var inv_man = PlatformProxy.platformUserFeatures.GetInviteManager();
			var session_id = inv_man.GetInvitedSessionId();
			var game_id = new NetGameId( session_id );

			var pc = new ProductiveCoroutine<INetLobby>( ngm.GetAnyLobbyInfo( game_id ) );
			yield return pc;

			if ( pc.HasValue() )
			{
				var lobby_to_join = pc.Value();
				// The league is set before joining, so the lobby loads that series' content.
				yield return LeagueManager.Instance.SetCurrentLeague( lobby_to_join.league );

				yield return ngm.JoinLobby( game_id, lobby_to_join.enableChat );
			}

			// The invitation is consumed whether or not the lobby lookup returned a value, so a
			// stale invite is not handled again.
			yield return ngm.ConsumeInvitation( inv_man.GetInvitationId() );

			// Clear after successful consumption.
			inv_man.ClearInvitation();
		}

		private IEnumerator handle_party( INetGameConnection ngc )
		{
			var inv_man = PlatformProxy.platformUserFeatures.GetInviteManager();
			
			var invitees = inv_man.GetPartyInviteeIds();
			yield return ngc.InviteABunchOfPeople( invitees );

			// Clear party.
			inv_man.ClearParty();
		}
		
		/// <summary>
		/// Sorts events by track full name, then by sortValue within the same track. The
		/// subtraction assumes sortValue differences fit in an int.
		/// </summary>
		public static int Compare( IEventInfo a, IEventInfo b )
		{
			if ( a.track.id == b.track.id )
			{
				return a.sortValue - b.sortValue;
			}

			return string.Compare( a.track.fullName, b.track.fullName );
		}
	}
}
