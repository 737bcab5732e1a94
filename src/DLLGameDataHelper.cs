using DORNEMEX;

/// <summary>
/// The game objects handed to the physics library: the league roster, the computer drivers'
/// catch-up settings, the stock and pace car bones, and the car physics (one car kind per league,
/// and the dirt truck at Eldora).
/// </summary>
internal static class DLLGameDataHelper
{
	// The name of the car physics collection handed to the library.
	const string CAR_PHYSICS_VAL = "car.val";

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
		dst.AddCollection(GameObjects.MakeLeagueVAL());
		dst.AddCollection(AIObjects.MakeCatchupVAL());
		dst.AddCollection(CarBones.MakeStockCarBoneVAL());
		dst.AddCollection(CarBones.MakePaceCarBoneVAL());
		dst.AddCollection(PhysicsObjects.PhysicsVALCreator.MakePhysicsVAL(CAR_PHYSICS_VAL, GetDefaultChassisData(league, trackname)));
	}
}
