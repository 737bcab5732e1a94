/*
 * Vehicle data pushed to input devices: speed, rpm and the current flag.
 */
using System.Xml.Serialization;


namespace DORNEMEX.Input{
public struct DORNEMEXDeviceExtraData
{
    /// <summary>
    /// These values differ from DORNEMEXFanatecDLL.FanatecColor (YELLOW is 2 here and 1 there, and
    /// MINOR_YELLOW has no match), so converting between them needs a mapping, not a cast.
    /// </summary>
    public enum FlagType
    {
        NONE,
        MINOR_YELLOW,
        YELLOW,
        GREEN
    }
        
    public int speed;
    public float rpm;
    public FlagType flag;
};
}
