using System;
using UnityEngine;

namespace DORNEMEX.GameState
{
	/// <summary>
	/// One event of a season: its calendar date, the bracket it belongs to and the event data.
	/// </summary>
	[Serializable]
	public class SeasonEvent
	{
		[Serializable]
		public struct Date
		{
			public int year;
			public int month;
			public int day;

			public Date(int y, int m, int d)
			{
				year = y;
				month = m;
				day = d;
			}

			/// <summary>
			/// Negative, zero or positive as this date is before, on or after d.
			/// </summary>
			public int Compare(Date d)
			{
				if (year != d.year) return year - d.year;
				if (month != d.month) return month - d.month;
				return day - d.day;
			}
		}

		[SerializeField] Date _date;
		[SerializeField] int _seasonBracketIdx;
		[SerializeField] EventInfo _eventInfo;

		public Date date { get { return _date; } }
		public int seasonBracketIdx { get { return _seasonBracketIdx; } }
		public IEventInfo eventInfo { get { return _eventInfo; } }
	}
}
