/// <summary>
/// Start orientation choice: centerline, racing line or raw, numbered 0 to 2.
/// </summary>
public enum ScenarioStartOrientation : int
{
	SSO_CENTERLINE = 0,
	SSO_RACINGLINE = 1,
	SSO_RAW = 2,
}
