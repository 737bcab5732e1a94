/*
 * On Awake, points the additive scene loader at the current event's track scene and fills the
 * global DORNEMEXOptionsHub with race options. The event comes from the hub if set, otherwise from
 * the game state default. Multiplayer is detected by the presence of a net game model and takes
 * its options from the cached net game info, with damage, practice and qualifying turned off.
 * Single player takes them from an active scenario if one exists, or else from track and player
 * settings. In both of those cases it derives practice and qualifying from the policy's PQR
 * setting.
 */
using UnityEngine;

namespace DORNEMEX.UI.Screens.RaceLoader {
public class RaceLoaderConfigurator : MonoBehaviour
{
    [SerializeField]
    private DORNEMEX.Utility.AssetBundles.AssetBundleAdditiveSceneLoader
        m_loader;

    /// <summary>
    /// Used by both loader setup and the results handler, so both follow the same event source
    /// rule.
    /// </summary>
    private static IEventInfo get_event_info() {
        IEventInfo event_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
        if(event_info != null) {
            return event_info;
        }
        return GameState.GSProxy.GetDefaultEventInfo();
    }

    private void configure_loader() {
        // fallback in case of emergency
        m_loader.sceneBundle = "Tracks/dover.sab";
        m_loader.sceneName = "Dover_Trk";

        IEventInfo event_info = get_event_info();
        TrackId track = event_info.track.id;

         // Both bundle and scene names must be non-null and non-empty or the defaults set above
         // stay; an assetBundle of x.sab gives Tracks/x.sab.
         if (event_info.track.dayAssets.assetBundle != null
            && event_info.track.dayAssets.sceneName != null
            && event_info.track.dayAssets.assetBundle != string.Empty
            && event_info.track.dayAssets.sceneName != string.Empty) {
            m_loader.sceneBundle = "Tracks/" + event_info.track.dayAssets.assetBundle;
            m_loader.sceneName = event_info.track.dayAssets.sceneName;
        }
        else {
            // fallback should only happen in cases where we're missing assets -
            // should only happen when running from the editor.
        }
    }

    /// <summary>
    /// Practice runs only for the two PRACTICE_ settings; every other value, including an unlisted
    /// one, gives false.
    /// </summary>
    private static bool is_practice_enabled(DORNEMEX.GameState.Settings.PQRSetting mode) {
        switch(mode) {
            case DORNEMEX.GameState.Settings.PQRSetting.PRACTICE_QUALIFY: return true;
            case DORNEMEX.GameState.Settings.PQRSetting.PRACTICE_QUICK_QUALIFY: return true;
            case DORNEMEX.GameState.Settings.PQRSetting.QUALIFY: return false;
            case DORNEMEX.GameState.Settings.PQRSetting.QUICK_QUALIFY: return false;
            case DORNEMEX.GameState.Settings.PQRSetting.RACE_ONLY: return false;
        }
        return false;
    }

    /// <summary>
    /// Quick variants use the classic style, full qualifying uses the new style and race only
    /// disables it; an unlisted value falls back to classic.
    /// </summary>
    private static PhysType.QualifyType get_qualify_type(DORNEMEX.GameState.Settings.PQRSetting mode) {
        switch(mode) {
            case DORNEMEX.GameState.Settings.PQRSetting.PRACTICE_QUICK_QUALIFY: return PhysType.QualifyType.QT_CLASSIC_2002_STYLE;
            case DORNEMEX.GameState.Settings.PQRSetting.PRACTICE_QUALIFY: return PhysType.QualifyType.QT_NEW_STYLE;
            case DORNEMEX.GameState.Settings.PQRSetting.QUALIFY: return PhysType.QualifyType.QT_NEW_STYLE;
            case DORNEMEX.GameState.Settings.PQRSetting.QUICK_QUALIFY: return PhysType.QualifyType.QT_CLASSIC_2002_STYLE;
            case DORNEMEX.GameState.Settings.PQRSetting.RACE_ONLY: return PhysType.QualifyType.QT_DISABLED;
        }
        return PhysType.QualifyType.QT_CLASSIC_2002_STYLE;
    }

    /// <summary>
    /// Light damage maps to the normal mode; an unlisted value turns damage off.
    /// </summary>
    private static PhysType.DamageMode convert_damage_mode(DORNEMEX.GameState.Settings.DamageSettings ds) {
        switch(ds) {
            case DORNEMEX.GameState.Settings.DamageSettings.NO_DAMAGE: return PhysType.DamageMode.DMG_OFF;
            case DORNEMEX.GameState.Settings.DamageSettings.LIGHT_DAMAGE: return PhysType.DamageMode.DMG_NORMAL;
            case DORNEMEX.GameState.Settings.DamageSettings.FULL_DAMAGE: return PhysType.DamageMode.DMG_FULL;
        }
        return PhysType.DamageMode.DMG_OFF;
    }

    /// <summary>
    /// Each flag setting maps one to one; an unlisted value gives no flags.
    /// </summary>
    private static PhysType.Rules convert_rules(TrackSettingsConfig.FlagSettingsType fs) {
        switch(fs) {
            case TrackSettingsConfig.FlagSettingsType.NO_FLAGS: return PhysType.Rules.FLAGS_NONE;
            case TrackSettingsConfig.FlagSettingsType.BLACK_FLAGS: return PhysType.Rules.FLAGS_BLACK_ONLY;
            case TrackSettingsConfig.FlagSettingsType.ALL_FLAGS: return PhysType.Rules.FLAGS_ALL;
            case TrackSettingsConfig.FlagSettingsType.ALL_FLAGS_STRICT_YELLOWS: return PhysType.Rules.FLAGS_ALL_STRICT_YELLOWS;
        }
        return PhysType.Rules.FLAGS_NONE;
    }

    /// <summary>
    /// Builds the results handler from the event's track id and event id plus the player's track
    /// record for the hub's league.
    /// </summary>
    private static DORNEMEX.Game.RaceResultsHandler make_race_results_handler () {
        IEventInfo event_info = get_event_info();
        TrackId track = event_info.track.id;
        LeagueType league = DORNEMEXOptionsHub.GetGlobal().GetLeague();
        DORNEMEX.GameState.TrackRecord track_record = DORNEMEX.GameState.GSProxy.playerState.GetTrackRecord(league, track, 0);
        return new DORNEMEX.Game.RaceResultsHandler(track, event_info.id, track_record);
    }

    private static void install_shared_options_hub_elements(DORNEMEXOptionsHub options_hub) {
        options_hub.SetRaceResultsHandler ( make_race_results_handler () );
    }

    private static void setup_singleplayer_options ( DORNEMEXOptionsHub options_hub ) {
        install_shared_options_hub_elements ( options_hub );

        // An active scenario replaces the damage, rules, wear, lap and stage settings below; only
        // the results handler and the trailing rules are then set here.
        if(GameState.GSProxy.gameState.GetScenarioManager() != null
            && GameState.GSProxy.gameState.GetScenarioManager().GetCurrentScenario() != null) {
                options_hub.SetScenario( GameState.GSProxy.gameState.
                    GetScenarioManager().GetCurrentScenario() );
        } else {
            DORNEMEX.GameState.TrackSettings.Data settings_data = GameState.GSProxy.gameState.GetTrackSettingsData();

            PhysType.DamageMode damage_mode = convert_damage_mode( GameState.GSProxy.
                playerState.GetSettingsData().damage );
            // CarBlender and the hub receive the same damage mode.
            DORNEMEX.CarManager.CarBlender.SetDamageMode(damage_mode);
            options_hub.SetDamageMode( damage_mode );
            options_hub.SetRules( convert_rules( settings_data.flag ) );
            options_hub.SetWearFactor( settings_data.wearFactor );

            TrackSettingsConfig.RaceLengthInfo length_info = TrackSettingsConfig.GetRaceLengthInfo( settings_data.raceLength );
            IEventInfo event_info = get_event_info();
            // The lap count depends on both the chosen race length and the event id, and it feeds
            // the stage setup below.
            int raceLength = length_info.GetLapCountForEvent(event_info.id);
            options_hub.SetRaceLaps( raceLength );

            PhysType.StageConfiguration stageCfg;
            if(settings_data.enableStages == TrackSettingsConfig.EnableStagesType.ENABLED) {
                // Stages are built from the event and the computed lap count only when enabled;
                // otherwise an empty configuration is set.
                stageCfg = PhysType.StageConfiguration.CreateFromEventInfo(event_info, raceLength);
            } else {
                stageCfg = PhysType.StageConfiguration.CreateEmpty();
            }
            options_hub.SetStageConfiguration( stageCfg );
        }

        // Single player always sets an empty driving-backwards rule, with or without a scenario.
        options_hub.SetDrivingBackwardsRule( string.Empty );

        var pqrSetting = GameState.GSProxy.gameState.
            GetGameStatePolicy().pqrSetting;
        options_hub.SetPracticeEnabled( is_practice_enabled(pqrSetting ));
        options_hub.SetQualifyType( get_qualify_type(pqrSetting) );
    }

    private static void setup_multiplayer_options ( DORNEMEXOptionsHub options_hub ) {
        // Damage is forced off in multiplayer regardless of player settings, and CarBlender gets
        // the same value.
        PhysType.DamageMode damage_mode = PhysType.DamageMode.DMG_OFF;
        DORNEMEX.CarManager.CarBlender.SetDamageMode(damage_mode);
        options_hub.SetDamageMode( damage_mode );
        install_shared_options_hub_elements ( options_hub );

        var net_model = GameState.GSProxy.gameState.GetNetGameModel();
        var cached_info = net_model.GetCachedGameInfo();
        options_hub.SetRules( convert_rules( cached_info.flagSetting ) );
        options_hub.SetWearFactor( cached_info.wearFactor );
        options_hub.SetRaceLaps( cached_info.numLaps );
        options_hub.SetDrivingBackwardsRule( cached_info.drivingBackwardsRule );
        options_hub.SetStageConfiguration( cached_info.stageCfg );
        options_hub.SetPracticeEnabled( false );
        // Multiplayer always skips practice and disables qualifying.
        options_hub.SetQualifyType( PhysType.QualifyType.QT_DISABLED );
    }

    private static bool is_multiplayer() {
        return ( GameState.GSProxy.gameState.GetNetGameModel() != null );
    }

    private static void setup_options_hub() {
        DORNEMEXOptionsHub options_hub = DORNEMEXOptionsHub.GetGlobal();
        if(is_multiplayer()) {
            setup_multiplayer_options ( options_hub );
        } else {
            setup_singleplayer_options ( options_hub );
        }
    }

    /// <summary>
    /// The loader fields are set first, then the hub options; neither step uses the other's result.
    /// </summary>
    private void Awake() {
        configure_loader();
        setup_options_hub();
    }
}
} // end namespace DORNEMEX.UI.Screens.RaceLoader
