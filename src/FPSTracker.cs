/*
 * Shows a frame-time readout on screen in the first child Text and keeps it across scene loads.
 * Awake marks the object as persistent and caches a half-second wait, and Start chooses one of two
 * endless coroutines. should_show_min_max returns false, so FPS is the one that runs: every 0.5 s
 * of real time it divides the elapsed time by the frames rendered and shows milliseconds per
 * frame. MinMaxFPS instead times each frame and reports the average, minimum and maximum in
 * milliseconds every 21 frames.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FPSTracker : MonoBehaviour 
{
    private Text m_text;
    private WaitForSeconds m_wait;

    private static bool should_show_min_max()
    {
        return false;
    }

	void Awake () 
    {
        DontDestroyOnLoad(gameObject);

        // Cached once so the FPS loop does not allocate a new wait object on every pass.
        m_wait = new WaitForSeconds(.5f);
	}

    void Start()
    {
        m_text = GetComponentInChildren<Text>();

        if (should_show_min_max())
            StartCoroutine(MinMaxFPS());
        else
            StartCoroutine(FPS());
    }

    IEnumerator MinMaxFPS()
    {
        float min = float.MaxValue;
        float max = float.MinValue;

        float acc = 0;
        int cnt = 0;

        while(true)
        {
            float t0 = Time.realtimeSinceStartup;
            yield return null;
            float t1 = Time.realtimeSinceStartup;

            float dt = (t1 - t0);

            acc += dt;
            ++cnt;

            if (dt < min)
                min = dt;

            if (dt > max)
                max = dt;

            // cnt > 20 means a report is made after every 21 samples.
            if (cnt > 20)
            {
                // Multiplying by 1000 turns seconds into milliseconds; the first value is the
                // average acc / cnt.
                m_text.text = string.Format("{0:F2} min={1:F2} max={2:F2}", (1000 * acc / cnt), (1000 * min), (1000 * max));

                min = float.MaxValue;
                max = float.MinValue;
                acc = 0;
                cnt = 0;
            }
        }
    }

    IEnumerator FPS()
    {
        while(true)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;

            yield return m_wait;
            
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Guards against dividing by zero when no frame advanced during the wait.
            if(frameCount != 0)
            {
                // actual / per frame
                float ms = timeSpan / frameCount * 1000f;

                // For example, 0.5 s over 30 frames gives "16.67 ms".
                m_text.text = ms.ToString("n2") + " ms";
            }
        }
    }
}
