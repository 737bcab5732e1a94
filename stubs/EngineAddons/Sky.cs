// Stands in for the time-of-day sky add-ons (TOD_Sky, TOD_Camera, AzureSky_Controller): plain holders of the settings.
using UnityEngine;

public class TOD_CycleParameters
{
	public float Hour { get; set; } = 12f;
	public int Day { get; set; } = 1;
	public int Month { get; set; } = 1;
	public int Year { get; set; } = 2000;
}

public class TOD_WorldParameters
{
	public float Latitude { get; set; }
	public float Longitude { get; set; }
	public float UTC { get; set; }
}

public class TOD_Sky : MonoBehaviour
{
	bool m_started;
	public TOD_CycleParameters Cycle { get; set; } = new TOD_CycleParameters();
	public TOD_WorldParameters World { get; set; } = new TOD_WorldParameters();
	public TOD_ColorOutputType ColorOutput { get; set; }
	void Start() { m_started = true; }
	public bool HasStarted() => m_started;
}

public class TOD_Camera : MonoBehaviour
{
	public TOD_Sky sky;
}

// Time of day moves toward the hour set, over the day duration given, as the sky animates.
public class AzureSky_Controller : MonoBehaviour
{
	bool m_started;
	float m_from, m_to, m_start, m_duration;
	public float TIME_of_DAY_by_CURVE { get; private set; } = 12f;
	public float Longitude { get; set; }
	public int UTC { get; set; }
	void Start() { m_started = true; }
	public bool HasStarted() => m_started;
	public void SetTime(float hour, float dayDuration)
	{
		m_from = TIME_of_DAY_by_CURVE; m_to = hour; m_start = Time.time; m_duration = dayDuration;
		if (dayDuration <= 0f) TIME_of_DAY_by_CURVE = hour;
	}
	public void DORNEMEX_EnableSun(bool enable) { }
	public void Update()
	{
		if (m_duration > 0f) TIME_of_DAY_by_CURVE = Mathf.Lerp(m_from, m_to, (Time.time - m_start) / m_duration);
	}
	public void SkyUpdate() { }
}
