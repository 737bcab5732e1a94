/*
 * P/Invoke bindings to the native PS4_Fanatec library for wheel state, force output, speed and rpm
 * display, and color. Each entry point binds by name on its first call, so a missing library or
 * export throws DllNotFoundException or EntryPointNotFoundException at that point.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Runtime.InteropServices;


namespace DORNEMEX.Platform.PS4.Wheel{
public static class DORNEMEXFanatecDLL 
{
    public enum FanatecColor {
        NONE,
        YELLOW,
        GREEN
    }
    
    [DllImport("PS4_Fanatec")]
    public static extern void Begin();

    [DllImport("PS4_Fanatec")]
    public static extern void End();
    
    [DllImport("PS4_Fanatec")]
    public static extern int GetPortCount();

    [DllImport("PS4_Fanatec")]
    public static extern int DestroyWheel(int dev_id);
    
    /// <summary>
    /// pData is passed by ref, so ScePadData's field order and sizes have to match the native
    /// struct exactly.
    /// </summary>
    [DllImport("PS4_Fanatec")]
    public static extern int GetState(int dev_id, ref ScePadData pData);

    [DllImport("PS4_Fanatec")]
    public static extern void Update();

    [DllImport("PS4_Fanatec")]
    public static extern void SetForce(int dev_id, int magnitude, int direction);

    [DllImport("PS4_Fanatec")]
    public static extern void NotifySpeedAndRPM(int dev_id, int speed, float rpm);

    [DllImport("PS4_Fanatec")]
    public static extern void NotifyColor(int dev_id, FanatecColor color);
};
}
