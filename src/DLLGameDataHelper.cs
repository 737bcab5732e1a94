using DORNEMEX;

/// <summary>
/// The car physics handed to the physics library: one car kind per league, and the dirt truck at
/// Eldora.
/// </summary>
internal static class DLLGameDataHelper
{
	/// <summary>
	/// Name of the value file collection holding the car's physics objects.
	/// </summary>
	public const string CAR_PHYSICS_VAL = "car.val";

	public static PhysicsObjects.ICarPhysicsData GetDefaultChassisData(LeagueType league, string trackname)
	{
		switch (league)
		{
			case LeagueType.XFINITY: return new XfinityChassis();
			case LeagueType.TRUCK:
				if (string.Equals(trackname, "Eldora", System.StringComparison.OrdinalIgnoreCase)) return new EldoraTruckChassis();
				return new TruckChassis();
			default: return new SprintCupChassis();
		}
	}

	public static void AddSomeGameObjects(CValueFileObjectCollectionProvider dst, LeagueType league, string trackname)
	{
		dst.AddCollection(PhysicsObjects.PhysicsVALCreator.MakePhysicsVAL(CAR_PHYSICS_VAL, GetDefaultChassisData(league, trackname)));
	}
}
