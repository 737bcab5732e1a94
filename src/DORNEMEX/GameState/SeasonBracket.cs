using System;
using UnityEngine;

namespace DORNEMEX.GameState
{
	/// <summary>
	/// One stage of a season: the regular season or a playoff round of numChaseDrivers drivers.
	/// </summary>
	[Serializable]
	public class SeasonBracket : ISeasonBracket
	{
		/// <summary>
		/// The bracket's points rules as flags; no flag is defined, so every bracket scores alike.
		/// </summary>
		[Flags]
		public enum PointsRulesFlags
		{
		}

		/// <summary>
		/// How the drivers of the bracket are ranked, and so who moves on to the next one: one rule
		/// per sort of ISeasonProgress.
		/// </summary>
		public enum AdvancementRules
		{
			POINTS,
			WINS_THEN_POINTS,
			WINS_IN_CURRENT_BRACKET_THEN_POINTS,
		}

		[SerializeField] string _bracketName;
		[SerializeField] string _displayName;
		[SerializeField] Sprite _bracketSprite;
		[SerializeField] int _numRaces;
		[SerializeField] int _numChaseDrivers;
		[SerializeField] int _upperNeedsWinsThreshold;
		[SerializeField] int _lowerNeedsWinsThreshold;
		[SerializeField] int _upperNeedsPointsThreshold;
		[SerializeField] int _basePoints;
		[SerializeField] bool _isChase;
		[SerializeField] PointsRulesFlags _pointsRules;
		[SerializeField] AdvancementRules _advancementRules;

		public string bracketName { get { return _bracketName; } }
		public string displayName { get { return _displayName; } }
		public Sprite bracketSprite { get { return _bracketSprite; } }
		public int numRaces { get { return _numRaces; } }
		public int numChaseDrivers { get { return _numChaseDrivers; } }
		public int upperNeedsWinsThreshold { get { return _upperNeedsWinsThreshold; } }
		public int lowerNeedsWinsThreshold { get { return _lowerNeedsWinsThreshold; } }
		public int upperNeedsPointsThreshold { get { return _upperNeedsPointsThreshold; } }
		public int basePoints { get { return _basePoints; } }
		public bool isChase { get { return _isChase; } }
		public PointsRulesFlags pointsRules { get { return _pointsRules; } }
		public AdvancementRules advancementRules { get { return _advancementRules; } }
	}
}
