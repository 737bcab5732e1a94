using UnityEngine;

/// <summary>
/// Measures the frame time of the player's laps on a track and logs the average and worst
/// milliseconds per frame when a lap finishes.
/// </summary>
public class MillisecondsPerFrameLogger
{
	private readonly string m_trackname;
	private int m_frames;
	private float m_total_ms;
	private float m_max_ms;

	public MillisecondsPerFrameLogger(string trackname)
	{
		m_trackname = trackname;
	}

	public void Reset()
	{
		m_frames = 0;
		m_total_ms = 0.0f;
		m_max_ms = 0.0f;
	}

	public void NotifyUpdate()
	{
		float ms = Time.unscaledDeltaTime * 1000.0f;
		m_frames++;
		m_total_ms += ms;
		if (ms > m_max_ms)
			m_max_ms = ms;
	}

	public void NotifyFinishLap(int lap)
	{
		if (m_frames > 0)
			DORNEMEX.Debug.Log.LogReportFormat("{0} lap {1}: {2:F2} ms/frame average, {3:F2} ms worst, {4} frames", m_trackname, lap, m_total_ms / m_frames, m_max_ms, m_frames);
		Reset();
	}
}
