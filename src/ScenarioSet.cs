/// <summary>
/// Scenario set kinds; DLC is 0, so it is the default value.
/// </summary>
public enum ScenarioSet : int
{
	DLC = 0,
	Standard = 1,
}
