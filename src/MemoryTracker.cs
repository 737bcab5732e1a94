using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using UnityEngine.Profiling;

/// <summary>
/// Shows allocated memory as a percentage of system RAM, refreshed every half second, and lives
/// across scene loads.
/// </summary>
public class MemoryTracker : MonoBehaviour
{

    private const float TIME_BETWEEN_CHECKS = 0.5f;

    [SerializeField]
    Text m_text;
    [SerializeField]
    Color m_safe_color;
    [SerializeField]
    Color m_danger_color;

    /// <summary>
    /// Cached once so the loop does not allocate a new wait object every check.
    /// </summary>
    WaitForSeconds m_wait;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        m_wait = new WaitForSeconds(TIME_BETWEEN_CHECKS);

        StartCoroutine(TrackMemory());
    }
	
    IEnumerator TrackMemory()
    {
        while (true)
        {
            //calculates the percentage of memory currently in use on the device
            float percentage_value = (float)Profiler.GetTotalAllocatedMemory() / (SystemInfo.systemMemorySize * 1024f * 1024f);

			// turns the percent value into percent
            percentage_value *= 100;

            m_text.text = percentage_value.ToString("n2") + "%";

            //color text based on percentage milestones
            if (percentage_value >= 90)
            {
                m_text.color = m_danger_color;
            }
            else
            {
                m_text.color = m_safe_color;
            }

            yield return m_wait;
        }
    }
}
