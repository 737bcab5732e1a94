using UnityEngine;

namespace DORNEMEX.GameState
{
	/// <summary>
	/// One standings line for display; positions are 0-based and plusMinus is the distance in
	/// points to the chase line.
	/// </summary>
	public class SPParticipantStandingsDisplayRow
	{
		public ParticipantId participantId;
		public string driverName;
		public int pointsPos;
		public int bracketPos;
		public Sprite driverNumberImg;
		public int driverNumber;
		public int winsInCurrentBracket;
		public int winTotal;
		public int championshipPoints;
		public int playoffPoints;
		public int unappliedPlayoffPoints;
		public int plusMinus;
		public bool advancing;
		public bool playoffPointEligible;

		public SPParticipantStandingsDisplayRow() { }

		public SPParticipantStandingsDisplayRow(ParticipantId participant_id, string driver_name, int points_pos, int bracket_pos, Sprite driver_number_img, int driver_number, int wins_in_current_bracket, int win_total, int championship_points, int playoff_points, int unapplied_playoff_points, int plus_minus, bool advancing_, bool playoff_point_eligible)
		{
			participantId = participant_id;
			driverName = driver_name;
			pointsPos = points_pos;
			bracketPos = bracket_pos;
			driverNumberImg = driver_number_img;
			driverNumber = driver_number;
			winsInCurrentBracket = wins_in_current_bracket;
			winTotal = win_total;
			championshipPoints = championship_points;
			playoffPoints = playoff_points;
			unappliedPlayoffPoints = unapplied_playoff_points;
			plusMinus = plus_minus;
			advancing = advancing_;
			playoffPointEligible = playoff_point_eligible;
		}
	}

	/// <summary>
	/// One finisher of an event; finishPos is 0-based.
	/// </summary>
	public class SPParticipantResultDisplayRow
	{
		public ParticipantId participantId;
		public int finishPos;
		public string driverName;
		public Sprite driverNumberImg;
		public int driverNumber;
		public int pointsThisEvent;

		public SPParticipantResultDisplayRow(ParticipantId participant_id, int finish_pos, string driver_name, Sprite driver_number_img, int driver_number, int points_this_event)
		{
			participantId = participant_id;
			finishPos = finish_pos;
			driverName = driver_name;
			driverNumberImg = driver_number_img;
			driverNumber = driver_number;
			pointsThisEvent = points_this_event;
		}
	}

	/// <summary>
	/// Wins and points a driver still needs to pass the chase line.
	/// </summary>
	public class SPParticipantCriteriaNeededDisplayRow
	{
		public ParticipantId participantId;
		public string driverName;
		public Sprite driverNumberImg;
		public int driverNumber;
		public int winsNeeded;
		public int pointsNeeded;

		public SPParticipantCriteriaNeededDisplayRow(ParticipantId participant_id, string driver_name, Sprite driver_number_img, int driver_number, int wins_needed, int points_needed)
		{
			participantId = participant_id;
			driverName = driver_name;
			driverNumberImg = driver_number_img;
			driverNumber = driver_number;
			winsNeeded = wins_needed;
			pointsNeeded = points_needed;
		}
	}

	/// <summary>
	/// The drivers shown in one playoff bracket and how many of them drop out at its end.
	/// </summary>
	public class BracketSnapshot
	{
		public System.Collections.Generic.List<SPParticipantStandingsDisplayRow> standings;
		public int elimination_count;
	}
}
