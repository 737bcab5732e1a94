/*
 * A handle to one physics body. Setters cover frame, velocity, AV, mass, collision mask and model
 * offset. Force and impulse are applied at a world-space point, and torque has no point.
 */
using System;
using CalmeNo;

namespace NHostData
{
    public interface IPhysXObject
    {
        void SetFrame( PhysType.LFrame f );
        void SetVelocity( Point3D v );
        void SetAV( Point3D av );
        void SetMass( float mass );
        void SetCollisionEnabled( UInt32 mask );
        void ApplyForce( Point3D force , Point3D world_pos);
        void ApplyImpulse( Point3D impulse , Point3D world_pos);
        void ApplyTorque( Point3D torque );
        void SetModelOffset( Point3D model_offset );
    }
}
