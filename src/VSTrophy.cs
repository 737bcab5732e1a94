/*
 * Stages and plays the trophy presentation after a race or a season. The SetUpVictorySequence
 * coroutine picks the trophy and builds the winner's driver, crew and car, then sets the victory
 * lane's position, sky and night lighting. After that, Update runs a transition on made of a
 * settle wait, then the header, logo, message, sound and the OnPresent animation. Once
 * PleaseStartTransitionOff is called, Update also runs a transition off that hides the header.
 * Callers poll TransitionOnComplete and TransitionOffComplete. OnEnable resets the flags, and
 * OnDisable destroys the trophy, hides the sequence and restores the sky saved during setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.EventData;
using DORNEMEX.CarManager;
using DORNEMEX.CharacterManager;
using DORNEMEX.Input;
using DORNEMEX.VictorySequenceManager;
using DORNEMEX.TrophyManager;
using DORNEMEX.ResultsDisplay;
using Overlay;

public class VSTrophy : MonoBehaviour
{
    // scene hierarchy
    // cache references to these on awake
    // ----------------------------------
    private GameObject m_header;
    private Text       m_message_text;
    private Image      m_event_logo;
    private Animator   m_animator;

    // display tweaks
    // --------------
    private const bool IS_ANIMATED = false;

    // layers
    // ------
    private const int TROPHY_LAYER   = 31;
    /// <summary>
    /// Layers that init_car assigns to the car's child objects, chosen by each object's name.
    /// </summary>
    private const int CAR_GFX_LAYER  = 29;
    private const int WHEEL_TIRE_GFX_LAYER  = 28;
    private const int CAR_SHADOW_LAYER = 27;
    private const string TROPHY_LAYER_MASK_NAME = "Character";

    // animation layers
    // ----------------
    private const int ANIM_BASE_LAYER = 0;

    // timing
    // ------
    private const float INIT_WAIT_TIME   = 0.5f;
    private const float DOF_CHANGE_TIME  = 0.0f;

    // internal state
    // --------------
    private bool        m_is_first_time = true;
    /// <summary>
    /// Transition-on flags, set in order: probe refreshed, present started, animation seen leaving
    /// Idle, transition on complete. init() resets all of them except m_is_first_time.
    /// </summary>
    private bool        m_probe_refreshed;
    private bool        m_congrats_present_started;
    private bool        m_transition_on_complete;
    /// <summary>
    /// Transition-off flags: requested by PleaseStartTransitionOff, header hidden, complete.
    /// </summary>
    private bool        m_trophy_unpresent_started;
    private bool        m_dof_removal_started;
    private bool        m_transition_off_complete;
    private bool        m_anim_started;
    /// <summary>
    /// One timer serves both the settle wait and the transition-off wait; each phase sets it back
    /// to zero when it begins.
    /// </summary>
    private float       m_time_passed;
    private GameObject  m_trophy;
    /// <summary>
    /// Sky hour and rotation from before setup, kept so OnDisable can put the sky back. The saved
    /// flag prevents a restore when setup never touched the sky.
    /// </summary>
    private Quaternion  m_init_skydome_rotation;
    private float       m_init_skydome_hour;
    private bool        m_init_skydome_saved;

    // vs data
    // -------
    private static bool is_season_trophy()
    {
        // A season trophy needs season progress to exist, the season to be finished and the player
        // at bracket position 0.
        ISeasonProgress sp = GSProxy.gameState.GetSeasonProgress();
        Overlay.ISeasonStandingState season_standing_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        if(sp != null)
        {
            return season_standing_state.IsSeasonFinished() && season_standing_state.GetPlayerBracketPos() == 0;
        }
        return false;
    }

    private static int get_winning_player_idx()
    {        
        // races
        var rp = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();
        var gm = DORNEMEXGameMaster.GetGlobal();
        // Place 0 is first. Players are scanned from index 0 and the first one whose car holds
        // place 0 is returned.
        for(int i = 0; i < gm.GetPlayerCount(); ++i)
        {
            if(rp.GetPlaceByCar(gm.GetPlayerCar(i)) == 0)
            {
                return i;
            }
        }

        // season
        Overlay.ISeasonStandingState season_standing_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        // With no race winner, a finished season at bracket position 0 counts as a win for player
        // 0; otherwise -1 means nobody won.
        if(season_standing_state.HasSeasonProgress())
        {
            if (season_standing_state.GetPlayerBracketPos() == 0 && season_standing_state.IsSeasonFinished())
            {
                return 0;
            }
        }

        // nobody
        return -1;
    }

    private static bool has_any_player_won_event_trophy()
    {
        bool use_male_drivers = true;
        int player_count            = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();
        int winning_player_idx      = get_winning_player_idx();

        CarList car_list = CarList.GetGlobal();

        bool should_trophy_be_hidden = false;
        // The trophy is hidden only when all three hold: player 0 won a two-player event, the two
        // drivers' genders differ, and neither persona has useDriver set.
        bool is_only_player_one_index_zero = winning_player_idx == 0;
        bool is_two_player = player_count > 1;
        // is_two_player is tested first so that player 1's car is read only when a second player
        // exists.
        bool different_gender = is_two_player && !(car_list[car_list.GetPlayerCarNumber(0)].persona.driverVictoryInfo.gender == car_list[car_list.GetPlayerCarNumber(1)].persona.driverVictoryInfo.gender);
        bool neither_uses_driver = is_two_player && !car_list[car_list.GetPlayerCarNumber(0)].persona.driverVictoryInfo.useDriver && !(car_list[car_list.GetPlayerCarNumber(1)].persona.driverVictoryInfo.useDriver == use_male_drivers);
        should_trophy_be_hidden = is_only_player_one_index_zero && different_gender && neither_uses_driver;

        if (should_trophy_be_hidden)
        {
            return false;
        }

        // Otherwise any winner, from a race or a season, earns the event trophy.
        return winning_player_idx >= 0;
    }

    private static TrophyType get_trophy_type()
    {
        // A season trophy outranks an event trophy, and TT_INVALID results when neither applies.
        if(is_season_trophy())
        {
            return TrophyType.TT_SEASON_TROPHY;
        }
        else if(has_any_player_won_event_trophy())
        {
            return TrophyType.TT_EVENT_TROPHY;
        }
        else
        {
            return TrophyType.TT_INVALID;
        }
    }

    private static int get_victory_sequence_subject_car()
    {
        DORNEMEXGameMaster mg = DORNEMEXGameMaster.GetGlobal();
        switch(get_trophy_type())
        {
        case TrophyType.TT_SEASON_TROPHY:
            return mg.GetPlayerCar(0);
        case TrophyType.TT_EVENT_TROPHY:
            // TT_EVENT_TROPHY is returned only when has_any_player_won_event_trophy found a winner
            // index of at least 0, so this index is valid.
            return mg.GetPlayerCar(get_winning_player_idx());
        default:
            // With no trophy, this falls back to car number 0.
            return 0;
        }
    }

    private static ISeasonInfo get_season_info()
    {
        ISeasonProgress sp = GSProxy.gameState.GetSeasonProgress();
        // Null when there is no season progress.
        if(sp != null)
        {
            return sp.GetSeasonInfo();
        }
        else
        {
            return null;
        }
    }

    private static AzureSky_Controller find_skybox()
    {        
        return GameObject.FindObjectOfType<AzureSky_Controller>();
    }

    private void init_trophy()
    {
        // The trophy type picks which trophy object is fetched. The stand setting decides whether
        // it sits on the ground with the stand hidden, or on the stand.
        m_trophy = TrophyManager.GetTrophy(get_trophy_type(), false);

        ITrophyInfo trophy_info = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().trophy;        
        var locator_type        = trophy_info.hideStand? VictorySequenceManager.VSLocatorType.VSL_TROPHY_ON_GROUND : VictorySequenceManager.VSLocatorType.VSL_TROPHY_ON_STAND;
        if(trophy_info.hideStand)
        {
            VictorySequenceManager.SetStandActive(false);
        }
        VictorySequenceManager.SnapToLocator(locator_type, m_trophy);
    }

    private System.Collections.IEnumerator init_sequence()
    {        
        IEventInfo event_info       = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
        IVictoryLaneInfo vic_lane   = event_info.victoryLaneInfo;
        // Without victory lane data nothing below runs: the sequence is not positioned or shown,
        // the trophy is not activated here, and the sky is left alone, so OnDisable has nothing to
        // restore.
        if(vic_lane == null)
        {
            yield break;
        }
     
        VictorySequenceManager.SetPosition(vic_lane.victorySequencePos);
        // The rotation is applied only on the first setup in this component's lifetime, because
        // init() never resets m_is_first_time; the position is applied on every setup.
        if(m_is_first_time)
        {
            VictorySequenceManager.SetEulerAngles(vic_lane.victorySequenceRotation);
            m_is_first_time = false;
        }
        VictorySequenceManager.Show();

        // need to find current skydome
        AzureSky_Controller skybox = find_skybox();
        // The sky is saved before it is changed so OnDisable can restore the exact hour and
        // rotation. The victory rotation is added to the current rotation rather than replacing
        // it.
        if(skybox != null)
        {
            m_init_skydome_hour     = skybox.TIME_of_DAY_by_CURVE;
            m_init_skydome_rotation = skybox.transform.rotation;
            m_init_skydome_saved    = true;

            skybox.SetTime(vic_lane.skyDomeTODHour, SKYBOX_DAY_DURATION);
            skybox.transform.Rotate(Vector3.up, vic_lane.skyDomeRotation.y);
        }

        // Night lights are used only for NIGHT events.
        VictorySequenceManager.SetActiveNight(should_use_night_lights(event_info.timeOfDay));
                    
        m_trophy.SetActive(true);
        // The refresh is stepped once per frame. Its yielded values are not passed on, so the
        // caller sees only plain one-frame waits.
        System.Collections.IEnumerator ref_probe = VictorySequenceManager.RefreshReflectionProbe();
        while(ref_probe.MoveNext())
        {
            yield return null;
        }
        
    }

    private static void init_crew(ICarAppearance appearance)
    {
        VictorySequenceManager.UpdateCrewUniforms(appearance);
    }

    const string VICTORY_CREW_UNIFORM_MAT_NAME = "TeamBody_switch";
    const string VICTORY_DRIVER_UNIFORM_MAT_NAME = "L_Body";

    private static void init_driver(ICarAppearance appearance)
    {
        var driver = CharacterManager.CreateCharacter(CharacterType.CT_VICTORY, get_trophy_type() == TrophyType.TT_SEASON_TROPHY ? 0 : get_winning_player_idx());

        // The driver follows the subject car's player, so a season trophy uses player 0.
        VictorySequenceManager.SnapToLocator(VictorySequenceManager.VSLocatorType.VSL_DRIVER, driver.GetGameObject());

        var uniform = appearance.uniform;
        // With no uniform texture, the driver keeps its default look. Otherwise a TextureSwapper,
        // added if missing, applies the uniform to the material named by
        // VICTORY_DRIVER_UNIFORM_MAT_NAME.
        if(uniform != null)
        {
            var go  = driver.GetGameObject();
            var ts = go.GetComponent<TextureSwapper>();
            if(ts == null)
            {
                ts = go.AddComponent<TextureSwapper>();
            }
            ts.SetTexture(VICTORY_DRIVER_UNIFORM_MAT_NAME, uniform);
        }
    }

    const string TIRE_NAME_STR          = "Tire";
    const string CAR_SHADOW_NAME_STR    = "Shadow";

    private static void init_car(ICarAppearance appearance)
    {
        var car_model   = appearance.model;
        var car         = CarManager.CreateUICar(car_model);
        car.SetPaintjob(appearance);

        VictorySequenceManager.SnapToLocator(VictorySequenceManager.VSLocatorType.VSL_CAR, car.gameObject);

        // The list includes the car's root transform. Shadow is checked before Tire, so a name
        // that contains both gets CAR_SHADOW_LAYER; everything else, including the root, gets
        // CAR_GFX_LAYER.
        var tlist = car.transform.GetComponentsInChildren<Transform>();
        for(int i = 0; i < tlist.Length; ++i)
        {
            if(tlist[i].name.Contains(CAR_SHADOW_NAME_STR))
            {
                tlist[i].gameObject.layer = CAR_SHADOW_LAYER;
            }
            else if(tlist[i].name.Contains(TIRE_NAME_STR))
            {
                tlist[i].gameObject.layer = WHEEL_TIRE_GFX_LAYER;
            }
            else
            {
                tlist[i].gameObject.layer = CAR_GFX_LAYER;
            }
        }
    }

    // animations vs code
    // ------------------
    const string ANIM_TRIG_ON_PRESENT   = "OnPresent";
    const string ANIM_STATE_IDLE        = "Idle";

    // messages
    // --------
    const string MESSAGE_SEASON_CHAMP   = "Season Champion";
    const string MESSAGE_EVENT_WINNER   = "Congratulations!";

    // VSTrophy
    //////////////////////////////////////////////////////////////////////
    private void init()
    {
        // All transition flags are cleared so the presentation replays each time the object is
        // enabled, and the header stays hidden until the settle wait ends.
        m_time_passed               = 0.0f;
        m_probe_refreshed           = false;
        m_congrats_present_started  = false;
        m_anim_started              = false;
        m_transition_on_complete    = false;
        m_trophy_unpresent_started  = false;
        m_dof_removal_started       = false;
        m_transition_off_complete   = false;
        m_header.SetActive(false);
    }

    // TOD
    // ---
    const LightType LIGHT_TYPE = LightType.Point;
    private static bool should_use_night_lights(TimeOfDay tod)
    {
        return tod == TimeOfDay.NIGHT;
    }

    // skydome
    // -------
    const float SKYDOME_ROTATION_VEGAS = 105.0f;
    const float SKYDOME_HOUR_VEGAS     = 16.6f;
    const float SKYBOX_DAY_DURATION    = 0.0f;

    private void transition_on_update()
    {
        // refresh probe, once
        if(!m_probe_refreshed)
        {
            VictorySequenceManager.RefreshReflectionProbe();
            m_time_passed       = 0.0f;
            m_probe_refreshed   = true;
        }


        if(m_probe_refreshed && !m_congrats_present_started)
        {
            // give it a time to settle
            m_time_passed += Time.deltaTime;
            // INIT_WAIT_TIME is 0.5 s; at 60 frames per second that is about 30 frames before the
            // header appears.
            if(m_time_passed >= INIT_WAIT_TIME)
            {
                m_time_passed               = 0.0f;
                m_congrats_present_started  = true;

                m_header.SetActive(true);

                if(is_season_trophy())
                {    
                    // is_season_trophy already requires season progress, so get_season_info takes
                    // its non-null branch here.
                    var season_info         = get_season_info();
                    m_event_logo.sprite     = season_info.seasonLogo;
                    m_message_text.text     = MESSAGE_SEASON_CHAMP;
                }
                else 
                {
                    var info                = DORNEMEXOptionsHub.GetGlobal().GetEventInfo();
                    m_event_logo.sprite     = info.eventLogo;
                    m_message_text.text     = MESSAGE_EVENT_WINNER;
                }
                m_animator.SetTrigger(ANIM_TRIG_ON_PRESENT);

                OverlayHelper.PlaySound(UISound.PresentBig);
            }
        }
        else if(m_congrats_present_started && !m_transition_on_complete)
        {
            // if anim has started, but not yet with right anim, flag as started
            if(!m_animator.GetCurrentAnimatorStateInfo(ANIM_BASE_LAYER).IsName(ANIM_STATE_IDLE))
            {
                m_anim_started = true;
            }

            // once we are back to idle, transition on is complete
            if(m_anim_started)
            {
                // Requiring m_anim_started means the Idle state seen before the present animation
                // begins does not count as completion.
                if(m_animator.GetCurrentAnimatorStateInfo(ANIM_BASE_LAYER).IsName(ANIM_STATE_IDLE))
                {
                    m_transition_on_complete = true;
                }
            }
        }
    }

    private void transition_off_update()
    {
        if(m_trophy_unpresent_started && !m_dof_removal_started)
        {
            // First call after PleaseStartTransitionOff: hides the header and starts the off timer
            // from zero.
            m_time_passed = 0.0f;
            m_header.SetActive(false);
            m_dof_removal_started = true;
        }

        if(m_dof_removal_started && !m_transition_off_complete)
        {
            m_time_passed += Time.deltaTime;
            // DOF_CHANGE_TIME is 0 and deltaTime is never negative, so this completes in the same
            // call that hid the header.
            if(m_time_passed >= DOF_CHANGE_TIME)
            {
                m_time_passed               = 0.0f;
                m_transition_off_complete   = true;
            }
        }
    }

    // public interface

    // queries
    // -------

    public bool TransitionOnComplete() { return m_transition_on_complete; }
    public bool TransitionOffComplete() { return m_transition_off_complete; }

    // this is used to prevent work in victory sequence if nobody finished, and also to transition
    // to victory sequence or to stop transition to victory sequence
    public static bool PlayerGotTrophy()
    {
        // Nothing is reported as won while OverlayHelper.IsTrackProject() is true.
        if(Overlay.OverlayHelper.IsTrackProject())
        {
            return false;
        }
        else
        {
            return is_season_trophy() || has_any_player_won_event_trophy();
        }
    }

    // commands
    // --------
    public void PleaseStartTransitionOff() { m_trophy_unpresent_started = true; }

    public System.Collections.IEnumerator SetUpVictorySequence()
    {        
        // Locators are cleared before the trophy, driver and car are snapped to fresh ones. The
        // trophy must exist before init_sequence runs, because init_sequence activates it.
        VictorySequenceManager.ClearLocators();
        init_trophy();

        int subject_car             = get_victory_sequence_subject_car();
        CarList car_list            = CarList.GetGlobal();
        // The driver's uniform, the crew uniforms and the car's paint all come from the subject
        // car's appearance.
        ICarAppearance appearance   = CarAppearanceManager.GetCarAppearance(car_list[subject_car].passport.appearance_id);

        // driver
        init_driver(appearance);

        // pit crew
        init_crew(appearance);

        // car
        init_car(appearance);

        // sequence ('skybox')
        System.Collections.IEnumerator init_seq = init_sequence();
        // Steps init_sequence one frame at a time, so setup ends only after the sky and the
        // reflection probe are done.
        while(init_seq.MoveNext())
        {
            yield return null;
        }  
    }

    // MonoBehaviour
    /////////////////////////////////////////////////////
    private void Awake()
    {
        // gui
        m_header        = VSUtil.FindChildComponent<Transform>(gameObject, "Header").gameObject;
        m_message_text  = VSUtil.FindChildComponent<Text>(gameObject, "MessageText");
        m_event_logo    = VSUtil.FindChildComponent<Image>(gameObject, "EventLogo");

        // cache animator ptr
        m_animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        init();
    }

    private void OnDisable()
    {
        // delete all trophy-related resources
        Destroy(m_trophy);

        // remove sequence
        VictorySequenceManager.Hide();

        // clear back to original defaults
        AzureSky_Controller skybox = find_skybox();
        // Restores only when setup saved the sky and a sky still exists, then clears the flag so a
        // second disable cannot apply stale values.
        if(skybox != null && m_init_skydome_saved)
        {
            skybox.SetTime(m_init_skydome_hour, SKYBOX_DAY_DURATION);
            skybox.transform.rotation = m_init_skydome_rotation;
            m_init_skydome_saved = false;
        }
    }

    private void Update()
    {
        // Transition on runs until it completes, and transition off runs next to it once
        // requested, so both can advance in the same frame.
        if(!m_transition_on_complete)
        {
            transition_on_update();
        }

        if(m_trophy_unpresent_started && !m_transition_off_complete)
        {
            transition_off_update();
        }
    }
}
