/*
 * A static front over the singleton's SpotterDictionary, so callers reach spotter audio without a
 * reference. SetSpotterDictionary must run before any other call, since every other method
 * dereferences the dictionary it creates. Init then builds the phrase tables from a template audio
 * source, and the remaining methods forward preloading, override selection and phrase lookup.
 */
using static DORNEMEXSpotter;
using DORNEMEX.Types;
using UnityEngine;

public class SpotterAudioProvider : Singleton<SpotterAudioProvider> {
	SpotterDictionary m_spotter_dictionary;
	GameObject m_dictionary_object;
	bool m_is_ready = false;
	/// <summary>
	/// Destroys any previous dictionary object, instantiates the prefab, makes it persistent and
	/// takes its SpotterDictionary component.
	/// </summary>
	public static  void SetSpotterDictionary(GameObject prefab)
	{
		BaseSingleton<SpotterAudioProvider>.Instance.m_spotter_dictionary = null;
		Object.DestroyObject(BaseSingleton<SpotterAudioProvider>.Instance.m_dictionary_object);
		BaseSingleton<SpotterAudioProvider>.Instance.m_dictionary_object = Object.Instantiate(prefab);
		BaseSingleton<SpotterAudioProvider>.Instance.m_dictionary_object.MakePersistent();
		BaseSingleton<SpotterAudioProvider>.Instance.m_spotter_dictionary = BaseSingleton<SpotterAudioProvider>.Instance.m_dictionary_object.GetComponent<SpotterDictionary>();
	}
	/// <summary>
	/// Builds the phrase tables and sets m_is_ready, which Uninit clears.
	/// </summary>
	public static  void Init(AudioSource default_audio_source)
	{
		BaseSingleton<SpotterAudioProvider>.Instance.m_spotter_dictionary.Init(default_audio_source);
		BaseSingleton<SpotterAudioProvider>.Instance.m_is_ready = true;
	}
	public static  void Uninit()
	{
		BaseSingleton<SpotterAudioProvider>.Instance.m_is_ready = false;
	}
	public static  void PreloadAudioClips()
	{
		BaseSingleton<SpotterAudioProvider>.Instance.m_spotter_dictionary.DoPreloadHack();
	}
	public static  bool PreloadHasFinished()
	{
		return BaseSingleton<SpotterAudioProvider>.Instance.m_spotter_dictionary.PreloadHasFinished();
	}
	public static  void SetSpotterOverride(SpotterPhraseOverride spo)
	{
		BaseSingleton<SpotterAudioProvider>.Instance.m_spotter_dictionary.SetOverride(spo);
	}
	public static  AudioSource GetAudio(SpotterPhraseID id)
	{
		return BaseSingleton<SpotterAudioProvider>.Instance.m_spotter_dictionary.GetAudio(id);
	}
	
	public static void LoadAllSpotterAudioClips()
	{
		BaseSingleton<SpotterAudioProvider>.Instance.m_spotter_dictionary.LoadAllSpotterClips();
	}
}
