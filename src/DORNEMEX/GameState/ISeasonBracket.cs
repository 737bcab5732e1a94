/*
 * Read-only description of a season bracket: display data, race and chase-driver counts, win and
 * points thresholds, base points, a chase flag, and the points and advancement rules.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISeasonBracket {
string bracketName { get; }
string displayName { get; }
Sprite bracketSprite { get; }
int numRaces { get; }
int numChaseDrivers { get; }
int upperNeedsWinsThreshold { get; }
int lowerNeedsWinsThreshold { get; }
int upperNeedsPointsThreshold { get; }
int basePoints { get; }
bool isChase { get; }
SeasonBracket.PointsRulesFlags pointsRules { get; }
SeasonBracket.AdvancementRules advancementRules { get; }
}
}
