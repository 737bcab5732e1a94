/*
 * Maps spotter phrase ids to SpotterTalker objects, built from clip names, with five override
 * tables alongside the base table. A phrase is looked up in the active override table before the
 * base one. Preloading plays every audio source muted from its last sample, waits a frame, then
 * rewinds and unmutes it, working through the sources in batches of 999.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static DORNEMEXSpotter;
using UnityEngine;

public class SpotterDictionary : MonoBehaviour {
	[SerializeField]
	AudioClip[] m_clips;
	Dictionary<SpotterPhraseID, SpotterTalker> m_dict;
	Dictionary<SpotterPhraseID, SpotterTalker>[] m_overrides;
	bool m_preload_has_finished = false;
	SpotterPhraseOverride m_cur_override = SpotterPhraseOverride.NONE;
	Coroutine m_preloader = null;


    /// <summary>
    /// Init must run before GetAudio or any preload, since both tables are created here. Each clip
    /// is added, with the template source, to the talker for its phrase in the table its name
    /// selects. Several clips can share one talker.
    /// </summary>
    public void Init(AudioSource template_audio_source)
	{
		m_dict = new Dictionary<SpotterPhraseID, SpotterTalker>();
		m_overrides = new Dictionary<SpotterPhraseID, SpotterTalker>[5];
		for (int i = 0; i < m_overrides.Length; ++i)
		{
			m_overrides[i] = new Dictionary<SpotterPhraseID, SpotterTalker>();
		}

        for (int i = 0; i <m_clips.Length; ++i)
	    {
		    var c = m_clips[i];
		    var dict = get_dictionary_for_clip(c);
		    var phrase = get_phrase_for_clip(c);
		    if (!dict.ContainsKey(phrase))
		    {
			    dict.Add(phrase, new SpotterTalker());
		    }
		    dict[phrase].Add(c, template_audio_source);
	    }
    }

	/// <summary>
	/// run_now drives the source walk to completion in this call, so every audio source is
	/// destroyed at once instead of across frames.
	/// </summary>
	void OnDestroy()
	{
		m_preload_has_finished = false;
		if (m_dict != null && m_overrides != null)
			run_now(for_each_audio_source(999, (a) => { Destroy(a); }));
		m_overrides = null;
		m_dict = null;
	}

	//In the absence of a global audio clip preload, this does his hack to get all audio clips into memory on loading screens.
	//It is a hack and needs to be removed after Unity 5.4 come out with this fix:
	//https://forum.unity3d.com/threads/loaded-audio-does-not-require-full-decompression.385797/#post-2553226
	public void LoadAllSpotterClips()
	{
		// Asks Unity to load each clip's audio data unless it is already loaded. Null entries are
		// skipped.
		foreach (var clip in m_clips)
		{
			if (clip == null)
				continue;

			if (clip.loadState != AudioDataLoadState.Loaded)
				clip.LoadAudioData();
		}
	}

	/// <summary>
	/// Starts the preload coroutine at most once; calls while it runs or after it has finished do
	/// nothing.
	/// </summary>
	public void DoPreloadHack()
	{
		if (m_preload_has_finished == true)
			return;
		if (m_preloader != null)
			return;
		m_preloader = this.StartCoroutine(do_preload_hack());
	}
	public bool PreloadHasFinished()
	{
		return m_preload_has_finished;
	}

	/// <summary>
	/// With an override active, that table answers first; otherwise, or if the override lacks the
	/// phrase, the base table does. Returns null when neither table has it.
	/// </summary>
	public AudioSource GetAudio(SpotterPhraseID phrase)
	{
		if (m_cur_override != SpotterPhraseOverride.NONE)
		{
			int index = (int)m_cur_override;
			if (m_overrides[index].ContainsKey(phrase))
				return m_overrides[index][phrase].GetAudio();
		}

		if (!m_dict.ContainsKey(phrase))
		{
			return null;
		}

		var audio = m_dict[phrase].GetAudio();
		return audio;
	}

	public void SetOverride(SpotterPhraseOverride o)
	{
		m_cur_override = o;
	}

	/// <summary>
	/// Starting each source at its last sample with mute on plays it briefly and silently. After
	/// one frame, the sources are rewound and unmuted, and the finished flag is set.
	/// </summary>
	IEnumerator do_preload_hack()
	{
		Action<AudioSource> preload_audio_source = (a) =>
		{
			a.timeSamples = a.clip.samples - 1;
			a.mute = true;
			a.Play();
		};
		Action<AudioSource> restore_audio_source = (a) =>
		{
			a.timeSamples = 0;
			a.mute = false;
		};

		yield return for_each_audio_source(999, preload_audio_source);
		yield return null;
		yield return for_each_audio_source(999, restore_audio_source);
		m_preload_has_finished = true;
	}

	/// <summary>
	/// Advances the enumerator and any nested enumerators it yields until they are exhausted,
	/// treating yielded nulls as no-ops instead of waiting a frame.
	/// </summary>
	static void run_now(IEnumerator e)
	{
		while (e.MoveNext())
		{
			var nested = e.Current as IEnumerator;
			if (nested != null)
				run_now(nested);
		}
	}

	IEnumerator for_each_audio_source( int batch_cnt, Action<AudioSource> f)
	{
		yield return for_each_audio_source_in_dict(batch_cnt, m_dict, f);


		foreach (var d in m_overrides)
		{
			yield return for_each_audio_source_in_dict(batch_cnt, d, f);
		}

	}
	/// <summary>
	/// Only sources that are non-null and have a clip count toward the batch. After each batch_cnt
	/// of them it yields, and the count restarts at zero for each dictionary.
	/// </summary>
	IEnumerator for_each_audio_source_in_dict(int batch_cnt, Dictionary<SpotterPhraseID, SpotterTalker> d, Action<AudioSource> f)
	{	
		int cnt = 0;	
		foreach (var key in d.Keys)
		{
			var ass = d[key].GetAllAudioSources();	
			foreach (var a in ass)
			{
				if (a != null && a.clip != null)
				{
					f.Invoke(a);
					++cnt;
				}
				if (cnt >= batch_cnt)
				{
					yield return null;
					cnt = 0;
				}
			}
		}
	}
	/// <summary>
	/// Names with neither '(' nor ')' go to the base table. Otherwise the text between them is
	/// parsed, ignoring case, as an override, and unparsable text yields the enum's zero value and
	/// its table.
	/// </summary>
	Dictionary<SpotterPhraseID, SpotterTalker> get_dictionary_for_clip(AudioClip c)
	{
		string name = c.name;
		int open = name.IndexOf('(');
		int close = name.IndexOf(')');
		if (open < 0 && close < 0)
		{
			return m_dict;
		}
		string clip_override = name.Substring(open + 1, close - open - 1);
		SpotterPhraseOverride sop;
		try_parse_enum<SpotterPhraseOverride>(clip_override, out sop);
		return m_overrides[(int)sop];
	}

	/// <summary>
	/// The phrase is the text after the first ']' up to the next '['; a name with no ']' is read
	/// from its start. Names must contain '[' after that point. Text that fails to parse gives the
	/// enum's zero value.
	/// </summary>
	SpotterPhraseID get_phrase_for_clip(AudioClip c)
	{
		string name = c.name;
		int front_index = name.IndexOf(']') + 1;
		name = name.Remove(0, front_index);

		int tail_index = name.IndexOf('[');
		name = name.Remove(tail_index);
		SpotterPhraseID id = SpotterPhraseID.SP_NONE;
		try_parse_enum<SpotterPhraseID>(name, out id);
		return id;
	}


	/// <summary>
	/// Returns false and sets e to default(T) when Enum.Parse throws, ignoring case when matching.
	/// </summary>
	static bool try_parse_enum<T>(string s, out T e)
	{
		try
		{
			e = (T)Enum.Parse(typeof(T), s, true);
		}
		catch (System.Exception)
		{
			e = default(T);
			return false;
		}
		return true;
	}
}
