using DORNEMEX;
using DORNEMEX.GameState;
using LobbyConstants = DORNEMEX.UI.Screens.Popups.Multiplayer_MachCreateLobby.Multiplayer_MachCreateLobbyConstants;

/// <summary>
/// The options of the race about to be run: the front end sets them before the race scene
/// loads, and the race reads them. One hub exists at a time.
/// </summary>
public class DORNEMEXOptionsHub
{
	static DORNEMEXOptionsHub g_global;

	IEventInfo m_event_info;
	LeagueType m_league;
	DORNEMEXScenario m_scenario;
	DORNEMEX.Game.RaceResultsHandler m_race_results_handler;
	PhysType.StageConfiguration m_stage_configuration = PhysType.StageConfiguration.CreateEmpty();
	PhysType.DamageMode m_damage_mode;
	PhysType.Rules m_rules;
	TrackSettingsConfig.WearFactorType m_wear_factor;
	int m_race_laps;
	string m_driving_backwards_rule = string.Empty;
	bool m_practice_enabled;
	PhysType.QualifyType m_qualify_type;
	DORNEMEXTrackRatingController m_track_rating_controller;
	DORNEMEXForcedTrackRatingManager m_forced_track_rating_manager = new DORNEMEXForcedTrackRatingManager();

	public static void Create()
	{
		g_global = new DORNEMEXOptionsHub();
	}

	public static DORNEMEXOptionsHub GetGlobal()
	{
		return g_global;
	}

	public static bool GlobalObjectExists()
	{
		return g_global != null;
	}

	/// <summary>
	/// For a race scene started on its own: makes a hub for the scene's event when the front end
	/// made none.
	/// </summary>
	public static void MaybeCreateFakeOptionsHub(EventInfo event_info)
	{
		if (g_global == null)
		{
			Create();
			g_global.SetEventInfo(event_info);
		}
	}

	/// <summary>
	/// The field size of the league, as the lobby caps it.
	/// </summary>
	public static int GetMaxRacingCars(LeagueType league)
	{
		return league == LeagueType.TRUCK ? LobbyConstants.MAXIMUM_TRUCK_PLAYERS : LobbyConstants.MAXIMUM_NUM_PLAYERS;
	}

	public void Destroy()
	{
		if (g_global == this)
		{
			g_global = null;
		}
	}

	/// <summary>
	/// Starts the track rating of the race from the player's record for the event's track in the
	/// league.
	/// </summary>
	public void InitRaceDay(string track_name)
	{
		TrackSettings.Data settings = GSProxy.gameState.GetTrackSettingsData();
		TrackSettingsConfig.AIFactorType difficulty = settings != null ? settings.aiFactor : default(TrackSettingsConfig.AIFactorType);
		int rating = GSProxy.playerState.GetTrackRecord(m_league, m_event_info.track.id).rating;
		m_track_rating_controller = new DORNEMEXTrackRatingController(m_league, new int[0], difficulty, rating);
	}

	/// <summary>
	/// Ends the race day begun by InitRaceDay; the hub itself stays until Destroy.
	/// </summary>
	public void CleanUpRaceDay()
	{
		m_track_rating_controller = null;
	}

	public PhysType.GameOptions MakePhysicsGameOptions()
	{
		PhysType.GameOptions go = new PhysType.GameOptions();
		go.race_laps = m_race_laps;
		go.rules = (int)m_rules;
		go.qualify_type = (int)m_qualify_type;
		go.field_type = (int)PhysType.FieldType.Normal;
		go.physics_wear_factor = (int)m_wear_factor + 1;
		go.damage_mode = (int)m_damage_mode;
		go.ai_strength = (int)PhysType.AIStrength.AI_CUSTOM;
		go.ai_custom_strength = m_track_rating_controller != null ? m_track_rating_controller.GetEffectiveRating() : 0;
		return go;
	}

	public bool IsMultiplayer()
	{
		return GSProxy.gameState.GetNetGameModel() != null;
	}

	public IEventInfo GetEventInfo() { return m_event_info; }
	public void SetEventInfo(IEventInfo event_info) { m_event_info = event_info; }
	public LeagueType GetLeague() { return m_league; }
	public void SetLeague(LeagueType league) { m_league = league; }
	public DORNEMEXScenario GetScenario() { return m_scenario; }
	public void SetScenario(DORNEMEXScenario scenario) { m_scenario = scenario; }
	public DORNEMEX.Game.RaceResultsHandler GetRaceResultsHandler() { return m_race_results_handler; }
	public void SetRaceResultsHandler(DORNEMEX.Game.RaceResultsHandler handler) { m_race_results_handler = handler; }
	public PhysType.StageConfiguration GetStageConfiguration() { return m_stage_configuration; }
	public void SetStageConfiguration(PhysType.StageConfiguration cfg) { m_stage_configuration = cfg; }
	public void SetDamageMode(PhysType.DamageMode mode) { m_damage_mode = mode; }
	public void SetRules(PhysType.Rules rules) { m_rules = rules; }
	public void SetWearFactor(TrackSettingsConfig.WearFactorType wear_factor) { m_wear_factor = wear_factor; }
	public void SetRaceLaps(int laps) { m_race_laps = laps; }
	public string GetDrivingBackwardsRule() { return m_driving_backwards_rule; }
	public void SetDrivingBackwardsRule(string rule) { m_driving_backwards_rule = rule; }
	public bool IsPracticeEnabled() { return m_practice_enabled; }
	public void SetPracticeEnabled(bool enabled) { m_practice_enabled = enabled; }
	public PhysType.QualifyType GetQualifyType() { return m_qualify_type; }
	public void SetQualifyType(PhysType.QualifyType qualify_type) { m_qualify_type = qualify_type; }
	public DORNEMEXTrackRatingController GetTrackRatingController() { return m_track_rating_controller; }
	public DORNEMEXForcedTrackRatingManager GetForcedTrackRatingManager() { return m_forced_track_rating_manager; }
}
