using System;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using UnityEngine;

/// <summary>
/// Finds the first locked challenge, in descending priority order, whose positive requirements are
/// all met, and records it as unlocked.
/// </summary>
public class ChallengeUnlockManager : Singleton<ChallengeUnlockManager>
{
	private List<IChallengeUnlockInfo>	challenges = new List<IChallengeUnlockInfo>();
	private List<int>					unlockedChallenges = new List<int>();

	public DORNEMEX.ChallengeUnlockList challengeUnlocks;
	
	// Constructor
	public ChallengeUnlockManager()
	{
		// Read in the challenge configs.
		Instance.challengeUnlocks = GSProxy.gameState.GetGameDataProvider().challengeUnlockList;

		// Read in challenges from the scripting object.
		for( int i=0; i<Instance.challengeUnlocks.Count; i++ )
		{
			Instance.challenges.Add( Instance.challengeUnlocks[i] );
		}

		// Sort the challenges by priority.
		Instance.challenges.Sort( SortByPriority );
	}


	/// <summary>
	/// Unlocks at most one challenge per call, the highest priority one that qualifies; returns
	/// null if none does. The unlocked list is reloaded each call so it matches saved player state.
	/// </summary>
	public static ChallengeUnlockInfo CheckForChallenge()
	{
		Instance.unlockedChallenges = GSProxy.playerState.GetUnlockedChallenges();
		for( int i=0; i<Instance.challenges.Count; i++ )
		{
			// The cast assumes every entry is a ChallengeUnlockInfo and throws otherwise.
			ChallengeUnlockInfo ci = (ChallengeUnlockInfo)Instance.challenges[ i ];

			// First thing we check is that we have to have not unlocked this challenge yet. (duh)
			if( check_not_unlocked( ci ) == false )
				continue;

			// Check for speed rating requirement
			if( ci.speedPoints > 0 && ( check_speed_points( ci ) == false ) )
				continue;	// didn't have enough speed points


			// Check to see if the player did win a race
			if( ci.didWin > 0 && ( check_did_win( ci ) == false ) )
				continue;  // didn't getting a win in 1 race


			// Check for number of wins
			if( ci.numberOfWins > 0 && ( check_win_count( ci ) == false ) )
				continue;  // didn't win enough races


			// Check for number of races
			if( ci.numberOfRaces > 0 && ( check_race_count( ci ) == false ) )
				continue;  // didn't race enough times


			// Check for number of wins in a row
			if( ci.winsInARow > 0 && ( check_wins_in_a_row( ci ) == false ) )
				continue;  // didn't win enough races


			// Check for lap time
			if( ci.lapTime > 0 && ( check_lap_time( ci ) == false ) )
				continue;  // didn't get fast enough lap time


			// if we get this far the challenge is unlocked and we need to save off that it was unlocked
			GSProxy.playerState.AddUnlockedChallenge( ci.id );

			// we unlocked a challenge
			return ci;
		}

		return null;
	}

	// ordering is in reverse: larger priorities sort ahead of smaller priorities
	public static int SortByPriority( IChallengeUnlockInfo a, IChallengeUnlockInfo b)
	{
		if( b.priority == a.priority )
		{
			return b.priority - a.priority;
		}

		return b.priority - a.priority;
	}

	private static bool check_not_unlocked( ChallengeUnlockInfo challenge )
	{
		for( int i=0; i<Instance.unlockedChallenges.Count; i++ )
		{
			if( challenge.id == Instance.unlockedChallenges[i] )
				return false;
		}

		return true;
	}

	/// <summary>
	/// The requirement counts as met at exactly the threshold.
	/// </summary>
	private static bool check_speed_points( ChallengeUnlockInfo challenge )
	{
		// if the speed rating is above the challenge then we'll unlock this in query
		if( GSProxy.playerState.GetPlayerSpeedPoints() >= challenge.speedPoints )
		{
			return true;
		}

		return false;
	}

	private static bool check_did_win( ChallengeUnlockInfo challenge )
	{
		return false;
	}

	private static bool check_win_count( ChallengeUnlockInfo challenge )
	{
		// sum up the wins and see where we are at currently
	
		if( GSProxy.playerState.GetPlayerTotalWinsAcrossLeagues(0) >= challenge.numberOfWins )
		{
			return true;
		}

		return false;
	}

	private static bool check_race_count( ChallengeUnlockInfo challenge )
	{
		// sum up the races and see where we are at currently

		if( GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues(0) >= challenge.numberOfRaces )
		{
			return true;
		}

		return false;
	}

	private static bool check_wins_in_a_row( ChallengeUnlockInfo challenge )
	{
		return false;
	}

	private static bool check_lap_time( ChallengeUnlockInfo challenge )
	{
		return false;
	}
}
