/*
 * Builds a pool of spotter phrase variants. Each AudioClip gets its own AudioSource on one shared
 * child GameObject. Each clip is sorted into a low, medium or high bucket by the number in the
 * last [n] of its name. GetAudio first picks a bucket at random, weighted about 15% low, 35%
 * medium and 50% high. If that bucket is empty it falls back to another non-empty bucket, then
 * returns a uniformly random source from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpotterTalker
{
    /// <summary>
    /// Created lazily by the first accepted clip and parented under the template source's
    /// transform. Every AudioSource this class adds lives on this object.
    /// </summary>
    GameObject m_gobj;

    /// <summary>
    /// Bucket membership decides how often a source is picked, not which clip it plays.
    /// </summary>
    readonly List<AudioSource> m_high_prob_bucket = new List<AudioSource>();
    readonly List<AudioSource> m_medium_prob_bucket = new List<AudioSource>();
    readonly List<AudioSource> m_low_prob_bucket = new List<AudioSource>();

    public SpotterTalker() { }

    public void Add(AudioClip ac, AudioSource template_audio_source)
    {
        string full_name = ac.name;
        // find the last ']' in the full_name (strip out the audio profile names before adding the source)
        int last_open_brace = full_name.LastIndexOf('[');
        int last_close_brace = full_name.LastIndexOf(']');
        // Takes the text between the last '[' and the last ']'. For example, "clear_high[75]"
        // gives "75". Names are expected to end in such a bracket pair.
        string prob_string = full_name.Substring(last_open_brace + 1, last_close_brace - last_open_brace - 1);

        int a = -1;
        // Clips whose tag is not a number, or is negative, are dropped without creating an
        // AudioSource.
        if( !int.TryParse(prob_string, out a) ) { return; }
        if(a < 0) { return; }

        if(m_gobj == null)
        {
            m_gobj = new GameObject();
            m_gobj.transform.SetParent(template_audio_source.transform);
            // The object is named from the first accepted clip's name, minus its bracket tag.
            m_gobj.name = "SpotterTalker (" + full_name.Substring(0, last_open_brace) + ")";
        }

        AudioSource source = m_gobj.AddComponent<AudioSource>(); //add a component of type AudioSource
        source.clip = ac;
        // Only the mixer group is copied from the template; every other AudioSource setting keeps
        // Unity's default.
        source.outputAudioMixerGroup = template_audio_source.outputAudioMixerGroup;

        // add the clip to the right bucket
        var bucket = m_high_prob_bucket;
             // Tags 0 to 32 go to low, 33 to 66 to medium, and anything above 66 to high. For
             // example, 50 goes to medium and 80 to high.
             if(a <= 32) { bucket = m_low_prob_bucket; }
        else if(a <= 66) { bucket = m_medium_prob_bucket; }

        bucket.Add(source);
    }

    public List<AudioSource> GetAllAudioSources()
    {
        // Capacity is preset to the total count. The order is always high, medium, then low.
        var sources = new List<AudioSource>(m_high_prob_bucket.Count +
                                            m_medium_prob_bucket.Count +
                                            m_low_prob_bucket.Count);

        sources.AddRange(m_high_prob_bucket);
        sources.AddRange(m_medium_prob_bucket);
        sources.AddRange(m_low_prob_bucket);

        return sources;
    }

    public AudioSource GetAudio()
    {
        // At least one clip must have been added. With every bucket empty, the bucket lookup
        // yields null and the clip pick cannot index it.
        var bucket =   get_random_bucket();
        return get_random_clip(bucket);
    }

    List<AudioSource> get_random_bucket()
    {
        var selected_bucket = get_random_bucket_weighted();

        if(selected_bucket.Count != 0)
        {
            return selected_bucket;
        }

        // selected bucket is empty, lets find the next valid one
        return get_next_valid_bucket(selected_bucket);
    }

    /// <summary>
    /// Fallback order: high tries medium then low, medium tries high then low, and low tries medium
    /// then high. It returns null only when all three are empty.
    /// </summary>
    List<AudioSource> get_next_valid_bucket(List<AudioSource> b)
    {
        if( ReferenceEquals(b, m_high_prob_bucket))
        {
            if(m_medium_prob_bucket.Count > 0) { return m_medium_prob_bucket; }
            if(  m_low_prob_bucket.Count > 0) { return m_low_prob_bucket; }
        }

        if( ReferenceEquals(b, m_medium_prob_bucket))
        {
            if(  m_high_prob_bucket.Count > 0) { return m_high_prob_bucket; }
            if(   m_low_prob_bucket.Count > 0) { return m_low_prob_bucket; }
        }

        if( ReferenceEquals(b, m_low_prob_bucket))
        {
            if(m_medium_prob_bucket.Count > 0) { return m_medium_prob_bucket; }
            if(  m_high_prob_bucket.Count > 0) { return m_high_prob_bucket; }
        }

        return null;
    }

    List<AudioSource> get_random_bucket_weighted()
    {
        //given one float, p, on the range [0,1] we can select between 3 buckets
        float p = UnityEngine.Random.Range(0f, 1f);
        if(p <= 0.15f) { return   m_low_prob_bucket; }
        if(p <  0.5f)  { return m_medium_prob_bucket; }

        return   m_high_prob_bucket;
    }

    AudioSource get_random_clip(List<AudioSource> bucket)
    {
        // The int overload excludes its maximum, so r always falls in 0 to Count − 1.
        int r = UnityEngine.Random.Range(0, bucket.Count);
        return bucket[r];
    }
}
