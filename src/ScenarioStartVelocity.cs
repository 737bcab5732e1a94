/// <summary>
/// Start velocity choice with two members; the zero default is SSV_V0_PLUS_RACINGLINE.
/// </summary>
public enum ScenarioStartVelocity : int
{
	SSV_V0_PLUS_RACINGLINE = 0,
	SSV_V0 = 1,
}
