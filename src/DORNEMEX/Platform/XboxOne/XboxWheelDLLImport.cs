/*
 * Binds managed calls to the native XboxOne wheel library through P/Invoke, with each method
 * mapped to the export of the same name. Wheels are addressed by a ulong id. Callers count wheels
 * with GetNumWheelsConnected, turn an index into an id with GetWheelId, then query or drive that
 * wheel by id. Connect and disconnect events come back through delegates registered with the two
 * Install functions.
 */
using System.Runtime.InteropServices;

namespace DORNEMEX.Platform.XboxOne
{
    public static class XboxWheelDLLImport
    {
        #region C Functions be Implemented
        /// <summary>
        /// Delegates handed to native code must stay referenced on the managed side for as long as
        /// native code may call them, or the garbage collector can reclaim them.
        /// </summary>
        public delegate void WheelConnectedFn_t(ulong controllerId);
        public delegate void WheelDisconnectedFn_t(ulong controllerId);

        [DllImport("XboxOneWheel", EntryPoint = "InstallWheelConnectedFn")]
        public static extern void InstallWheelConnectedFn(WheelConnectedFn_t f);
        [DllImport("XboxOneWheel", EntryPoint = "InstallWheelDisconnectedFn")]
        public static extern void InstallWheelDisconnectedFn(WheelDisconnectedFn_t f);

        [DllImport("XboxOneWheel", EntryPoint = "Initialize")]
        public static extern void Initialize();
        [DllImport("XboxOneWheel", EntryPoint = "GetNumWheelsConnected")]
        public static extern int GetNumWheelsConnected();
        [DllImport("XboxOneWheel", EntryPoint = "GetWheelId")]
        public static extern ulong GetWheelId(int idx);
        /// <summary>
        /// The state struct is marshalled by reference, so its field order and types must match
        /// what the native side writes.
        /// </summary>
        [DllImport("XboxOneWheel", EntryPoint = "GetWheelState")]
        public static extern bool GetWheelState(ulong id, ref XboxWheelState state);
        [DllImport("XboxOneWheel", EntryPoint = "GetSteeringRange")]
        public static extern int GetSteeringRange(ulong id);
        [DllImport("XboxOneWheel", EntryPoint = "SetWheelConstantForce")]
        public static extern bool SetWheelConstantForce(ulong id, float force);
        [DllImport("XboxOneWheel", EntryPoint = "GetWheelXboxUserId")]
        public static extern uint GetWheelXboxUserId(ulong id);
        [DllImport("XboxOneWheel", EntryPoint = "SetWheelPowerLevel")]
        public static extern uint SetWheelPowerLevel(ulong id, float p);
        [DllImport("XboxOneWheel", EntryPoint = "ReinitWheels")]
        public static extern void ReinitWheels();

        #endregion
    }
}
