using System;

/// <summary>
/// String-backed championship season identifier.
/// </summary>
[Serializable]
public class SeasonId : BaseIdType<string, SeasonId>
{
	public SeasonId() { }
}
