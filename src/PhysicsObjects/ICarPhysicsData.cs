namespace PhysicsObjects
{
    /// <summary>
    /// One car kind's physics objects, built fresh on each call (see PhysicsVALCreator).
    /// </summary>
    public interface ICarPhysicsData
    {
        Chassis MakeChassis();
        Body MakeBody();
        Engine MakeEngineNormal();
        Engine MakeEngineRestrictor();
        Transmission MakeTransmission();
        Axle MakeFrontAxle();
        Axle MakeRearAxle();
    }
}
