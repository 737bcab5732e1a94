/*
 * After a race, CheckForGenericAwards runs the race-count, win-count and speed-point award checks,
 * then pushes stat increments and a progress percentage to the platform layer. Every check reads
 * cumulative totals for player index 0 from GSProxy.playerState and notifies each award whose
 * threshold is met. An award already earned is therefore reported again on every later call.
 * Notifications, stats and progress are all skipped while ApplicationState.ShouldReturnToScreen()
 * is true.
 */
using UnityEngine;



using DORNEMEX.GameState;


namespace DORNEMEX
{
	public static class AwardManager
		{
			private const int PLAYER_IDX = 0;
			
			public static void NotifyAwardCompleted(AwardType award)
			{
				// Every award goes through this guard, so while it holds, the whole check pass
				// reports nothing.
				if (ApplicationState.ShouldReturnToScreen()) {return;}
				IPlatAchievements achievements = PlatformProxy.platformUserFeatures.GetAchievements();
				achievements.NotifyAchievementCompleted(award);
			}
			
			public static void CheckForGenericAwards( Game.PlayerRaceResult raceReturn )
			{
				CheckForRaceCountAwards ( raceReturn );
				CheckForWinCountAwards( raceReturn );
				CheckForPointsCountAwards();
				
				UpdateGameStats( raceReturn );
				UpdateGameProgress();
			}
							
				
			private static void CheckForRaceCountAwards( Game.PlayerRaceResult raceReturn )
			{				
				int races = GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues( PLAYER_IDX );
				
				// Thresholds are not exclusive: 60 races reports the 10, 25 and 50 race awards
				// together.
				if( races >= 10 ) NotifyAwardCompleted( AwardType.TEN_RACES );
				if( races >= 25 ) NotifyAwardCompleted( AwardType.TWENTY_FIVE_RACES );
				if( races >= 50 ) NotifyAwardCompleted( AwardType.FIFTY_RACES );
				if( races >= 100 ) NotifyAwardCompleted( AwardType.ONE_HUNDRED_RACES );
				if( races >= 200 ) NotifyAwardCompleted( AwardType.TWO_HUNDRED_RACES );
				
				// RACE_ALL_TRACKS needs races at every track in at least one of leagues 0–2. The
				// scan stops at the first track with none. An empty track list leaves the flag
				// true.
				bool dnf_no_tracks = true;
				foreach (ITrackInfo t in GSProxy.gameState.GetGameDataProvider().trackList)
				{
					bool t_race_found = false;
					
					for( int j = 0; j < 3; ++j )
					{
						t_race_found = t_race_found || 
						( GSProxy.playerState.GetTrackRecord( (LeagueType)j, t.id, PLAYER_IDX ).races > 0 );
						
						if( t_race_found ) break;
					}
					
					if( !t_race_found )
					{
						dnf_no_tracks = false; break;
					}
				}
				
				if( dnf_no_tracks ) NotifyAwardCompleted( AwardType.RACE_ALL_TRACKS );
				
				TrackSettings.Data track_settings = GSProxy.gameState.GetTrackSettingsData();
				// The full-race award needs track settings, a PERCENT_100 race length, and this
				// race having actually raised the race count.
				if( track_settings != null )
				{
					if( track_settings.raceLength == TrackSettingsConfig.RaceLengthType.PERCENT_100 )
					{
						if( raceReturn.GetRacesIncrease() > 0 ) NotifyAwardCompleted( AwardType.COMPLETE_FULL_RACE );
					}	
				}
			}
			
			private static void CheckForWinCountAwards( Game.PlayerRaceResult raceReturn )
			{
				int wins = GSProxy.playerState.GetPlayerTotalWinsAcrossLeagues( PLAYER_IDX );
				if( wins >= 1 ) NotifyAwardCompleted( AwardType.WIN_RACE ); //for race #1
				if( wins >= 10 ) NotifyAwardCompleted( AwardType.WIN_TEN_RACES );
				if( wins >= 25 ) NotifyAwardCompleted( AwardType.WIN_TWENTY_FIVE_RACES );
				if( wins >= 56 ) NotifyAwardCompleted( AwardType.WIN_FIFTY_SIX_RACES );
				if( wins >= 77 ) NotifyAwardCompleted( AwardType.WIN_SEVENTY_SEVEN_RACES );
				if( wins >= 94 ) NotifyAwardCompleted( AwardType.WIN_NINETY_FOUR_RACES );
				if( wins >= 200 ) NotifyAwardCompleted( AwardType.WIN_TWO_HUNDRED_RACES );
				
				//this is a bit verbose, but for now it should be fine and is easy to read
				
				int [] num_win_by_race_track = new int [ 4 ];
				// num_win_by_race_track counts the tracks of each type, and
				// track_won_by_race_track counts those with at least one win. Both are indexed by
				// the TrackType value, and only values 0–3 fit.
				int [] track_won_by_race_track = new int [ 4 ];
				
				ITrackList track_list = GSProxy.gameState.GetGameDataProvider().trackList;
				for( int i = 0; i < track_list.Count; ++i )
				{	
					ITrackInfo track = track_list[ i ];
					// Dirt tracks are counted as short tracks, so WIN_ALL_SHORT_TRACKS also needs
					// a win at every dirt track.
					int track_type = ( track.trackType == TrackData.TrackType.DIRT ) ? (int)TrackData.TrackType.SHORT : (int)track.trackType;
				
					int wins_at_track = 0;
					for( int j = 0; j < 3; ++j )
					{
						wins_at_track += GSProxy.playerState.GetTrackRecord( (LeagueType)j, track.id, PLAYER_IDX ).wins;
					}
					
					if( wins_at_track > 0 ) track_won_by_race_track[ track_type ]++;
					num_win_by_race_track[ track_type ]++;
				}
				
				for( int i = 0; i < 4; ++i )
				{
					// A type is awarded only when every one of its tracks has a win. A type with
					// no tracks matches 0 to 0 and is awarded too.
					if( num_win_by_race_track[ i ] != track_won_by_race_track[ i ] ) continue;
					
					switch( (TrackData.TrackType)i)
					{
						case TrackData.TrackType.SHORT		: NotifyAwardCompleted( AwardType.WIN_ALL_SHORT_TRACKS ); 	break;
						case TrackData.TrackType.NORMAL		: NotifyAwardCompleted( AwardType.WIN_ALL_NORMAL_TRACKS ); 	break;
						case TrackData.TrackType.SPEEDWAY	: NotifyAwardCompleted( AwardType.WIN_ALL_SPEEDWAY_TRACKS ); break;
						case TrackData.TrackType.ROAD		: NotifyAwardCompleted( AwardType.WIN_ALL_ROAD_TRACKS ); 	break;
						default : break;
					}
				}
				
				TrackSettings.Data track_settings = GSProxy.gameState.GetTrackSettingsData();				
				if( track_settings != null )
				{
					if( track_settings.raceLength == TrackSettingsConfig.RaceLengthType.PERCENT_100 )
					{
						// Same gate as the full-race check, but using this race's win increment.
						if( raceReturn.GetWinsIncrease() > 0 ) NotifyAwardCompleted( AwardType.WIN_FULL_RACE );
					}	
				}
			}
			
			private static void CheckForPointsCountAwards()
			{
				int speed_points = GSProxy.playerState.GetPlayerSpeedPoints();
				if( speed_points >= 10000 ) NotifyAwardCompleted( AwardType.TEN_THOUSAND_SPEED_POINTS );
				if( speed_points >= 100000 ) NotifyAwardCompleted( AwardType.ONE_HUNDRED_THOUSAND_SPEED_POINTS );	
				if( speed_points >= 500000 ) NotifyAwardCompleted( AwardType.FIVE_HUNDRED_THOUSAND_SPEED_POINTS );	
			}
			
				
			private static void UpdateGameStats (Game.PlayerRaceResult raceReturn)
			{
				if (ApplicationState.ShouldReturnToScreen()) {return;}
				
				// Sends this race's increments, not the totals, along with the distance raced.
				PlatformProxy.platformUserFeatures.GetStats()
					.UpdateStats(raceReturn.GetRacesIncrease(), raceReturn.GetWinsIncrease(), raceReturn.DistanceRaced);
			}
			
			private static void UpdateGameProgress()
			{
				if (ApplicationState.ShouldReturnToScreen()) {return;}
				
				int speed_points = GSProxy.playerState.GetPlayerSpeedPoints();
				IPlatformUserFeatures platformUserFeatures = PlatformProxy.platformUserFeatures;
				
				// Progress is a percentage of 100,000 speed points, capped at 100. For example,
				// 25,000 points gives 25.0 and 150,000 gives 100.
				float progressValue = (float) speed_points;
				progressValue /= 100000f;
				if (progressValue > 1f) {progressValue = 1f;}
				progressValue *= 100f;
				
				platformUserFeatures.GetProgress().UpdateProgress(progressValue);
			}
			
		}
}
