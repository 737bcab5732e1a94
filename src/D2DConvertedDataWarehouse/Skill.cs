namespace D2DConvertedDataWarehouse
{
	/// <summary>
	/// Three difficulty levels numbered 0 to 2, Easy through Hard.
	/// </summary>
	public enum Skill : int
	{
		Easy = 0,
		Medium = 1,
		Hard = 2,
	}
}
