/*
 * Callbacks from physics into the game. Each is keyed by an IntPtr user handle, like the one
 * passed to IPhysXProvider.CreateCar.
 */
using System;
using CalmeNo;

namespace NHostData
{
    public interface IPhysXClient
    {
        void NotifyContact( IntPtr user , Point3D impulse , Point3D position , int surftype , IntPtr other_user);
        void NotifyTrigger( IntPtr user , int surftype);
        void UpdatePXObject( IntPtr user , PhysType.LFrame f , Point3D v , Point3D av);
    }

}
