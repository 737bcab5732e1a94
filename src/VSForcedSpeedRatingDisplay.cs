/*
 * Each frame shows the forced track rating from the options hub, or leaves the label blank while
 * the rating is below zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.GameState;

public class VSForcedSpeedRatingDisplay : MonoBehaviour
{

	private Text m_speed_rating_display;

	private void Awake()
	{
		m_speed_rating_display = VSUtil.FindChildComponent<Text>(gameObject, "SpeedRatingDisplay");
	}

	private void OnEnable()
	{
		// Cleared on enable, so an old value isn't shown before the first Update.
		m_speed_rating_display.text = string.Empty;
	}

	private void Update()
	{
		int speed_rating = DORNEMEXOptionsHub.GetGlobal().GetForcedTrackRatingManager().GetRating();

		if (speed_rating >= 0)
		{
            m_speed_rating_display.text = DORNEMEXOptionsHub.GetGlobal().GetForcedTrackRatingManager().GetRating().ToString();
		}
		else
		{
			m_speed_rating_display.text = string.Empty;
		}
	}
}
