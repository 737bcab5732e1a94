/*
 * Routes audio sources to mixer groups and sets the music, effects and spotter volumes on the main
 * mixer, all through a persistent singleton whose serialized fields hold the mixers and groups
 * assigned in the inspector. The volume setters turn a linear level into decibels with
 * volume_to_db and then write the exposed parameter named by get_mixer_volume_property. The
 * relative setter and the music ramp first read the player's saved 0 to 10 settings, so the player
 * state must be loaded before either runs.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using static DORNEMEX.GameState.SettingsAddenda;

public class DORNEMEXAudioMixerManager : MonoPersistentSingleton<DORNEMEXAudioMixerManager>
{
	public enum MixerGroup
	{
		UI_MASTER,

		MAIN_MASTER,
		MAIN_MUSIC,
		MAIN_EFFECTS,
		MAIN_SPOTTER,

		CAR_ENGINE,
		CAR_TIRE_SQUEEL,
		CAR_MISC,
		CAR_MASTER,


		TRACK_CROWD,
		TRACK_MASTER,
	}
	
	public enum TopLevelMixer
	{
		MAIN_MUSIC,
		MAIN_EFFECTS,
		MAIN_SPOTTER
	}
	
	[Header ("Mixers")]
	[SerializeField]
	private AudioMixer m_car_mixer;
	[SerializeField]
	private AudioMixer m_main_mixer;
	[SerializeField]
	private AudioMixer m_track_mixer;
	[SerializeField]
	private AudioMixer m_ui_mixer;
	
	[Header ("Mixer Groups")]
	[SerializeField]
	private AudioMixerGroup m_ui_master;
	
	[SerializeField]
	private AudioMixerGroup m_main_master;
	[SerializeField]
	private AudioMixerGroup m_main_music;
	[SerializeField]
	private AudioMixerGroup m_main_effects;
	[SerializeField]
	private AudioMixerGroup m_main_spotter;
	
	
	[SerializeField]
	private AudioMixerGroup m_car_engine;
	[SerializeField]
	private AudioMixerGroup m_car_tire_squeal;
	[SerializeField]
	private AudioMixerGroup m_car_misc;
	[SerializeField]
	private AudioMixerGroup m_car_master;
	
	[SerializeField]
	private AudioMixerGroup m_track_crowd;
	
	[SerializeField]
	private AudioMixerGroup m_track_master;
	
	const int SAVE_DATA_MAX_VOLUME = 10;

	public static void SetVolumeZeroToTen(TopLevelMixer m, int v)
	{
		// InverseLerp clamps to 0..1, so 5 becomes 0.5, about -10 dB, and values below 0 or above
		// 10 act as 0 or 10.
		float db = volume_to_db(Mathf.InverseLerp(0, 10, (float)v));
		set_volume(m, db);
	}
	
	public static void SetVolume(TopLevelMixer m, float v)
	{
		float db = volume_to_db(v);
		set_volume(m, db);
	}
	
	/// <summary>
	/// Scales v (0..1) by the saved level: a saved music volume of 8 and v of 0.5 give Lerp(0, 0.8,
	/// 0.5) = 0.4, about -13.3 dB.
	/// </summary>
	public static void SetVolumeRelativeToUserSettings (TopLevelMixer m, float v)
	{
		//---Get the saved data
		DORNEMEX.GameState.Settings.Data settings = GSProxy.playerState.GetSettingsData();
		SettingsAddendum3.Data spotter_settings = GSProxy.playerState.GetSettingsAddenda().GetSettingsAddendum3Data();
		
		//---Get the user setting volume
		float user_vol = 0;
		switch(m)
		{
			case TopLevelMixer.MAIN_MUSIC:
				user_vol = settings.musicVolume;
				break;
			case TopLevelMixer.MAIN_EFFECTS:
				user_vol = settings.sfxVolume;
				break;
			case TopLevelMixer.MAIN_SPOTTER:
				user_vol = spotter_settings.spotterVolume;
				break;
				
			// Any other value keeps user_vol at 0, which gives the -80 dB floor.
			default:
				break;
		}

		user_vol = Mathf.InverseLerp(0, 10, user_vol);
		
		//---Volume relative to users settings
		float user_db = volume_to_db(Mathf.Lerp(0, user_vol, v));
		
		//---Set it
		set_volume(m, user_db);
	}
	
	
	/* Audiomixer settings are located in the editor component */
	public static void AttachToMixerGroup(AudioSource a, MixerGroup m)
	{
		a.outputAudioMixerGroup = get_mixer_group(m);
	}
	
	private IEnumerator ramp_music_to_user_setting()
	{
		DORNEMEX.GameState.Settings.Data settings = GSProxy.playerState.GetSettingsData();
		
		float db;
		// Starts from the mixer's current music level, so the ramp begins without a jump.
		m_main_mixer.GetFloat(get_mixer_volume_property(TopLevelMixer.MAIN_MUSIC), out db);
		
		float target_db = volume_to_db(Mathf.InverseLerp(0, 10, (float)settings.musicVolume));
		
		float t = 0;
		do
		{
			float v = Mathf.Lerp(db, target_db, t);
			// Adds a third of the frame time on each step, so t reaches 1 after about three
			// seconds.
			t = Mathf.Clamp01(t + Time.deltaTime / 3);
			set_volume(TopLevelMixer.MAIN_MUSIC, v);
			yield return null;
		}while(t<1);
	}
	
	public static void RampMusicToUserSetting()
	{
		Instance.StartCoroutine(Instance.ramp_music_to_user_setting());
	}
	
	private static float volume_to_db(float v)
	{
		// About 14.48 times the natural log: 1 gives 0 dB, 0.5 about -10 dB and 0.1 about -33 dB,
		// while 0 gives negative infinity, which the clamp turns into the -80 floor.
		float clamped_f = 100.0f*(0.1448f*Mathf.Log(v));
		clamped_f = Mathf.Clamp(clamped_f, -80, 0);
		return clamped_f;
	}
	
	private static void set_volume(TopLevelMixer m, float db)
	{
		string s = get_mixer_volume_property(m);
		// All three top-level volumes are parameters on the main mixer, whichever group they name.
		DORNEMEXAudioMixerManager.Instance.m_main_mixer.SetFloat(s, db);
	}
	
	
	private static AudioMixerGroup get_mixer_group(MixerGroup m)
	{
		DORNEMEXAudioMixerManager h = DORNEMEXAudioMixerManager.Instance;
		switch(m)
		{
		case MixerGroup.UI_MASTER:
			return h.m_ui_master;
			
		case MixerGroup.MAIN_MASTER:
			return h.m_main_master;
		case MixerGroup.MAIN_MUSIC:
			return h.m_main_music;
		case MixerGroup.MAIN_EFFECTS:
			return h.m_main_effects;
		case MixerGroup.MAIN_SPOTTER:
			return h.m_main_spotter;
			
		case MixerGroup.CAR_ENGINE:
			return h.m_car_engine;
		case MixerGroup.CAR_TIRE_SQUEEL:
			return h.m_car_tire_squeal;
		case MixerGroup.CAR_MISC:
			return h.m_car_misc;
		case MixerGroup.CAR_MASTER:
			return h.m_car_master;
			
		case MixerGroup.TRACK_CROWD:
			return h.m_track_crowd;
		case MixerGroup.TRACK_MASTER:
			return h.m_track_master;
			
		// Only reached by values outside the enum.
		default:
			return null;
		}
	}
	
	private static string get_mixer_volume_property(TopLevelMixer m)
	{
		switch(m)
		{
		case TopLevelMixer.MAIN_EFFECTS:
			return "EffectsVolume";
		case TopLevelMixer.MAIN_MUSIC:
			return "MusicVolume";
		case TopLevelMixer.MAIN_SPOTTER:
			return "SpotterVolume";
		// Only reached by values outside the enum.
		default:
			return null;
			
		}
	}
}
