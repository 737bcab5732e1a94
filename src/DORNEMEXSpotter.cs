/*
 * Plays spotter voice phrases whose ids come from the physics side. Start leaves the component
 * inert unless the app runs as a game project with sound enabled. Otherwise it adds a second
 * AudioSource for car-number phrases, initialises SpotterAudioProvider and starts preloading.
 * Update waits in PRELOAD until preloading finishes. In NORMAL it counts down the length of the
 * phrase that is playing and then pulls and plays the next id. get_audio_for_phrase remaps some
 * ids by game-state policy and track type before looking up their audio.
 */
#pragma warning disable 672


// ################################################
// !Important! Do NOT trace, spam log, remove or disable code in this module
// ################################################

using UnityEngine;

public class DORNEMEXSpotter : MonoBehaviour
{
    /// <summary>
    /// Members up to SP_POST_FUZZ3 take implicit values 0 to 69.
    /// </summary>
    public enum SpotterPhraseID : int {
        SP_NONE = 0,
        SP_CAR_LEFT,
        SP_CAR_RIGHT,
        SP_CAR_BOTH,
        SP_CLEAR_LEFT,
        SP_CLEAR_RIGHT,
        SP_CLEAR,
        SP_CLEAR_ALL,
        SP_X_CAR_LEFT,
        SP_X_CAR_RIGHT,
        SP_STILL_THERE,
        SP_STAY_LEFT,
        SP_STAY_RIGHT,
        SP_HOLD_LINE,
        SP_WATCH_IT,
        SP_GREEN_FLAG,
        SP_YELLOW_FLAG,
        SP_GREEN_FLAG_RACING,
        SP_CLEAR_OF_PITLANE,
        SP_WRONG_PITLANE,
        SP_SLOW_DOWN,
        SP_LOW_FUEL,
        SP_WORN_TIRES,
        SP_ENGINE_DAMAGED,
        SP_RADIATOR_DAMAGED,
        SP_TIRE_BLOWN,
        SP_BRAKE_DAMAGE,
        SP_CLUTCH_FAILURE,
        SP_GRILLE_DEBRIS,
        SP_POWER_STEERING,
        SP_BEST_LAP_EVER,
        SP_BEST_LAP,
        SP_LAST_LAP,
        SP_TWO_TO_GO,
        SP_FIVE_TO_GO,
        SP_TEN_TO_GO,
        SP_TWENTY_TO_GO,
        SP_HALF_WAY,
        SP_WON,
        SP_TOP_FIVE,
        SP_TOP_TEN,
        SP_TOP_TWENTY,
        SP_BAD_FINISH,
        SP_DONE_QUALIFY,
        SP_QUALIFY_LAP,
        SP_GOT_LEAD,
        SP_LOST_LEAD,
        SP_PITTING_CAR,
        SP_LEADER_IS_PITTING,
        SP_X_IS_PITTING,
        SP_PITS_ARE_OPEN,
        SP_PITS_ARE_CLOSED,
        SP_RESTART_IS_IMMINENT,
        SP_BLACK_FLAG,
        SP_WRONG_WAY,
        SP_GO,
        SP_GETSET,
        SP_GETREADY,
        SP_HERE_COME_LAPPED_CARS,
        SP_PACECAR_LEAVING_TRACK,
        SP_PACECAR_ENTERING_TRACK,
        SP_X_HAS_CRASHED,
        SP_THERES_A_WRECK_X,
        SP_THERES_A_SPIN_X,
        SP_PRE_FUZZ1,
        SP_PRE_FUZZ2,
        SP_PRE_FUZZ3,
        SP_POST_FUZZ1,
        SP_POST_FUZZ2,
        SP_POST_FUZZ3,
        /// <summary>
        /// The explicit 70 directly follows SP_POST_FUZZ3 (69), so inserting a member above this
        /// line would make two names share a value. Ids 70 to 113 inclusive, 44 in all, are the
        /// car-number phrases tested by is_car_id.
        /// </summary>
        SP_CAR_FIRST = 70,
        SP_CAR_LAST = 113,
        SP_TURN1 = 114,
        SP_TURN2 = 115,
        SP_TURN3 = 116,
        SP_TURN4 = 117,
        /// <summary>
        /// These road-course variants are only reached through the substitution in
        /// get_audio_for_phrase.
        /// </summary>
        SP_CAR_LEFT_ROAD_COURSE = 118,
        SP_CAR_RIGHT_ROAD_COURSE = 119,
        SP_CLEAR_LEFT_ROAD_COURSE = 120,
        SP_CLEAR_RIGHT_ROAD_COURSE = 121,
        SP_STAY_LEFT_ROAD_COURSE = 122,
        SP_STAY_RIGHT_ROAD_COURSE = 123,
        SP_MAX = 124,
    }

    public enum SpotterPhraseOverride : int
	{
		NONE = -1,
		CC_C = 0,
		CC_B = 1,
		CH_WIN = 2,
		CH_TOP5 = 3,
		CH_TOP10 = 4,
		MAX
	};

    /// <summary>
    /// Starts in PRELOAD in Start and switches once to NORMAL when the provider reports that
    /// preloading has finished.
    /// </summary>
    enum UpdateState : int
    {
        PRELOAD,
        NORMAL,
    }

    [SerializeField] AudioClip m_ac_default_car_number;

    AudioSource m_default_car_as;

    static bool is_car_id(SpotterPhraseID id)
    {
        return id >= SpotterPhraseID.SP_CAR_FIRST && id <= SpotterPhraseID.SP_CAR_LAST;
    }

    static bool should_preload_clip(SpotterPhraseID id)
    {
        if (id == SpotterPhraseID.SP_NONE ||
            id == SpotterPhraseID.SP_MAX ||
            is_car_id(id))
        {
            return false;
        }

        return true;
    }

    UpdateState m_ustate;

    AudioSource m_as;
    /// <summary>
    /// Seconds left before Update may pull the next phrase.
    /// </summary>
    float m_phrase_time;

    bool m_is_enabled;
    bool m_is_road_course;

    UnityEngine.AudioSource get_car_audio_source(SpotterPhraseID id)
    {
        // Every car id shares this one source, which plays the serialized default clip, so any car
        // number in range sounds the same.
        DORNEMEXDebug.Assert(is_car_id(id));

        return m_default_car_as;
    }

    UnityEngine.AudioSource get_audio_for_phrase(SpotterPhraseID id)
    {
        // Outside game project run mode it returns null, and play_id then plays nothing.
        if(!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
        {
            return null;
        }

        if(is_car_id(id))
        {
            return get_car_audio_source(id);
        }

        var game_state = DORNEMEX.GameState.GSProxy.gameState;
        // When the policy asks for it, top five, ten and twenty results are all announced as a bad
        // finish.
        if(game_state.GetGameStatePolicy().shouldSpotterConsiderFifthPlaceBadFinish)
        {
            if(id == SpotterPhraseID.SP_TOP_FIVE ||
               id == SpotterPhraseID.SP_TOP_TEN ||
               id == SpotterPhraseID.SP_TOP_TWENTY)
            {
                id = SpotterPhraseID.SP_BAD_FINISH;
            }
        }

        // Only the six directional left and right phrases have road-course variants; any other id
        // passes through unchanged.
        if(m_is_road_course)
        {
            switch(id)
            {
            case SpotterPhraseID.SP_CAR_LEFT:
                id = SpotterPhraseID.SP_CAR_LEFT_ROAD_COURSE;
                break;
            case SpotterPhraseID.SP_CAR_RIGHT:
                id = SpotterPhraseID.SP_CAR_RIGHT_ROAD_COURSE;
                break;
            case SpotterPhraseID.SP_CLEAR_LEFT:
                id = SpotterPhraseID.SP_CLEAR_LEFT_ROAD_COURSE;
                break;
            case SpotterPhraseID.SP_CLEAR_RIGHT:
                id = SpotterPhraseID.SP_CLEAR_RIGHT_ROAD_COURSE;
                break;
            case SpotterPhraseID.SP_STAY_LEFT:
                id = SpotterPhraseID.SP_STAY_LEFT_ROAD_COURSE;
                break;
            case SpotterPhraseID.SP_STAY_RIGHT:
                id = SpotterPhraseID.SP_STAY_RIGHT_ROAD_COURSE;
                break;
            }
        }

        return SpotterAudioProvider.GetAudio(id);
    }

    static bool is_verbose()
    {
        return false;
    }

    void play_id(SpotterPhraseID id)
    {
        var as_src = get_audio_for_phrase(id);
        // If there is no source or no clip, the phrase is dropped and m_phrase_time is left as it
        // was, so Update can pull another id on the next frame.
        if (as_src == null || as_src.clip == null) { return; }

        m_phrase_time = as_src.clip.length;

        if (is_car_id(id))
        {
            // Car-number clips are cut short for timing, so a 0.60 s clip allows the next phrase
            // after 0.55 s.
            m_phrase_time -= 0.05f;
        }

        as_src.Play();
    }

    static bool is_road_course()
    {
        // With no event info the track counts as not a road course.
        if(DORNEMEXOptionsHub.GetGlobal().GetEventInfo() != null)
        {
            return DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.trackType == DORNEMEX.TrackData.TrackType.ROAD;
        }

        return false;
    }

	void Start()
	{
        if (!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
        {
            return;
        }

        // Both early returns leave m_is_enabled false, its default, so Update returns at once.
        m_is_enabled = DORNEMEXProviderManager.GetGlobal().IsSoundEnabled();
        if(!m_is_enabled)
        {
            return;
        }

        m_ustate = UpdateState.PRELOAD;
        m_is_road_course = is_road_course();

        m_as = GetComponent<AudioSource>();
        // A separate source for car numbers, sent to the same mixer group as the main source.
        m_default_car_as = gameObject.AddComponent<AudioSource>();
        m_default_car_as.playOnAwake = false;
        m_default_car_as.clip = m_ac_default_car_number;
        m_default_car_as.outputAudioMixerGroup = m_as.outputAudioMixerGroup;
        // Init must come before preloading, and Update polls PreloadHasFinished to leave PRELOAD.
        SpotterAudioProvider.Init(m_as);
        SpotterAudioProvider.PreloadAudioClips();
	}

    void OnDestroy()
    {
        // Guarded because Start may return before Init is ever called.
        if(DORNEMEX.Types.BaseSingleton<SpotterAudioProvider>.isInstantiated)
        {
            SpotterAudioProvider.Uninit();
        }
    }

	void Update()
	{
        if(!m_is_enabled) { return; }

        if (!DORNEMEX.Globals.AppManager.AppRunModeIsGameProject())
        {
            return;
        }

        switch(m_ustate)
        {
            case UpdateState.PRELOAD:
                {
                    if(SpotterAudioProvider.PreloadHasFinished())
                    {
                        m_ustate = UpdateState.NORMAL;
                    }
                }
            break;

            case UpdateState.NORMAL:
                {
                    // The frame on which the countdown reaches zero or below does not poll, so the
                    // next phrase is pulled on the following frame.
                    if(m_phrase_time > 0)
                    {
                        m_phrase_time -= Time.deltaTime;
                    }
                    else
                    {
                        // The native int is cast straight to the enum, and SP_NONE means nothing
                        // is queued.
                        var next_phrase = (SpotterPhraseID)PhysDLL.SpotterGrabNextPhrase();

                        if(next_phrase != SpotterPhraseID.SP_NONE)
                        {
                            play_id(next_phrase);
                        }
                    }
                }
            break;
        }
	}

    public static bool ShouldCreateSpotter()
    {
        return true;
    }
}

//*************************************************************************


// ================================================
// end class DORNEMEXSpotter
// ================================================
