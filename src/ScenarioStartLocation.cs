/// <summary>
/// Start location choice: raw placement at 0, or inside the pit.
/// </summary>
public enum ScenarioStartLocation : int
{
	SSL_RAW = 0,
	SSL_IN_PIT = 1,
}
