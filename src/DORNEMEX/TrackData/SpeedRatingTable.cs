using System;
using UnityEngine;

namespace DORNEMEX.TrackData
{
	/// <summary>
	/// This is a serializable class that defines a table of lap speeds.  This is specific to a given track.
	/// The primary structure will be a 2D array with dimensions [number of leagues] and [number of speed categories].
	/// Each member value is a float which is the lap time for that combination of league and speed category.
	/// 
	/// In addition to speed rating times, it will also contain a single property for each of the following:
	/// - Day Fog Amount
	/// - Night Fog Amount
	/// - Day Fog Density
	/// - Night Fog Density
	/// - Day Fog Start Distance
	/// - Night Fog Start Distance
	/// - Day Fog Color
	/// - Night Fog Color
	/// </summary>
	[Serializable]
	[CreateAssetMenu( fileName = "New Speed Rating Table.asset", menuName = "DORNEMEX/Speed Rating Table" )]
	public class SpeedRatingTable : ScriptableObject
	{
      
		/// <summary>
		/// One entry per league; each array holds one lap time for each speed category.
		/// </summary>
		[Serializable]
		public class LeagueSpeedRatings
		{
			public float[] speedRatingTimes;
		}

		public LeagueSpeedRatings[] leagueSpeedRatings;
		/// <summary>
		/// A value of -1 appears to mean that this setting is not set for the track.
		/// </summary>
		public int m_day_fog_amt = -1;
		public int m_night_fog_amt = -1;
		public float m_day_fog_density = -1.0f;
		public float m_night_fog_density = -1.0f;
		public float m_day_fog_start_distance = -1.0f;
		public float m_night_fog_start_distance = -1.0f;
		/// <summary>
		/// Day and night use the same fog color unless they are changed in the editor.
		/// </summary>
		public Color m_day_fog_color = new Color(113.0f / 255.0f, 108.0f / 255.0f, 103.0f / 255.0f);
		public Color m_night_fog_color = new Color(113.0f / 255.0f, 108.0f / 255.0f, 103.0f / 255.0f);
    }
}
