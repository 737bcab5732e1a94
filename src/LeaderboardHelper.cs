using System;
using DORNEMEX;

public static class LeaderboardHelper {
	
	// make this an enum so that the code can't get sloppy down the road
	public enum Kind {
		Hourly,
		Daily,
		Weekly,
		AllTime
	};

	/// <summary>
	/// These lowercase keys become part of leaderboard names. Unknown values return "Hourly".
	/// </summary>
	public static string GetKindString( Kind k )
	{
		switch( k )
		{
			case Kind.Hourly:	return "hourly";
			case Kind.Daily:	return "daily";
			case Kind.Weekly:	return "weekly";
			case Kind.AllTime:	return "alltime";
			default: return "Hourly";
		}
	}

	public static string GetKindPublicString( Kind k )
	{
		switch( k )
		{
			case Kind.Hourly:	return "Hourly";
			case Kind.Daily:	return "Daily";
			case Kind.Weekly:	return "Weekly";
			case Kind.AllTime:	return "All Time";
			default: return "ERROR";
		}
	}

	// make this an enum so that the code can't get sloppy down the road
	// We do not recommend tinkering with the underlying values.
	public enum SimulationMode
	{
		/// <summary>
		/// GetSimulationMode maps stability help on to NotSim and off to Sim. The numbers are fixed
		/// by the explicit values.
		/// </summary>
		Sim = 0,
		NotSim = 1,
		Unstated = 2
	};

	// 0 = sim, 1 = not sim
	public static SimulationMode GetSimulationMode( bool stability_help_enabled )
	{
		return stability_help_enabled ? SimulationMode.NotSim : SimulationMode.Sim;
	}

	// Sentinel Strings ensure flags in server aren't confused between applications.
	const string LAPTIME_SENTINEL = "_LAPTIME_";
	const string XP_SENTINEL = "_XP_";

	// We need to guard against people changing NO_LEAGUE.
	// It would change the server flags of everyone.
	private const LeagueType NO_LEAGUE = LeagueType.MAX;


	/// <summary>
	/// A null track gives "none". Otherwise the id is base64-encoded, and base64 has no dots that
	/// could clash with the name separators.
	/// </summary>
	static string trackid_string(TrackId track_id)
	{
		// no `track_id` -> career or other internal -> "none"
		return track_id != null ? DORNEMEX.NG.NGUtil.EncodeBase64( track_id.ToString() ) : "none";
	}

	static string personaid_string(PersonaId persona_id)
	{
		// no `persona_id` -> career or other internal -> "none"
		return persona_id != null ? DORNEMEX.NG.NGUtil.EncodeBase64( persona_id.ToString() ) : "none";
	}

	/// <summary>
	/// LeagueType.MAX stands for no league and maps to "none".
	/// </summary>
	static string league_string( LeagueType lt ) {
		// no `lt` -> "race track" defaults to career or other internal -> "none"
		if ( lt == NO_LEAGUE ) {
			return "none";
		}
		return lt.ToString();
	}

	static string sim_string( LeaderboardHelper.SimulationMode sim )
	{
		// Unknown values give "unk", while Unstated gives "none".
		switch( sim )
		{
			// No `is_sim`? -> career or other internal -> "none" 
			default: return "unk";
			case SimulationMode.Sim: return "sim";
			case SimulationMode.NotSim: return "not_sim";
			case SimulationMode.Unstated: return "none";			
		}
	}

	static string make_generic_lb_name(
		  string name
		, string sentinel
		, TrackId track_id
		, LeagueType lt
		, LeaderboardHelper.SimulationMode sim
		, PersonaId persona_id
	)
	{
		// For example, best_laptime with no track, league MAX, Sim and no persona gives
		// "best_laptime._LAPTIME_.none.none.sim.none".
		return String.Format( "{0}.{1}.{2}.{3}.{4}.{5}"
			, name
			, sentinel
			, trackid_string( track_id )
			, league_string( lt )
			, sim_string( sim )
			, personaid_string( persona_id )
		);
	}

	public static string GetBestLapTimeName( TrackId track_id
		, LeagueType lt
		, LeaderboardHelper.SimulationMode sim
		, PersonaId persona_id )
	{
		return make_generic_lb_name( "best_laptime", LAPTIME_SENTINEL, track_id, lt, sim, persona_id );
	}

	/// this and GetRacesCompletedName suffer because some races are not from a leaderboard
	/// special (like singleplayer) causing user_id->leaderboard to never list either for those kinds of races.
	public static string GetWinsName( TrackId track_id
		, LeagueType lt
		, LeaderboardHelper.SimulationMode is_sim
		, PersonaId persona_id )
	{
		// The track, league and sim arguments are ignored, so the name depends only on the
		// persona.
		return make_generic_lb_name( "wins", XP_SENTINEL, null, LeagueType.MAX, LeaderboardHelper.SimulationMode.Unstated, persona_id );
	}

	public static string GetRacesCompletedName( TrackId track_id
		, LeagueType lt
		, LeaderboardHelper.SimulationMode is_sim
		, PersonaId persona_id )
	{
		return make_generic_lb_name( "races_completed", XP_SENTINEL, null, LeagueType.MAX, LeaderboardHelper.SimulationMode.Unstated, persona_id );
	}

}
