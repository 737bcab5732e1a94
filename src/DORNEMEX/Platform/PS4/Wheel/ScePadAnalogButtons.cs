/*
 * L2 and R2 analog bytes plus two padding bytes, four in all.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PS4.Wheel{
    public struct ScePadAnalogButtons
{
    public byte l2;
    public byte r2 ;
    public byte padding;
    public byte padding2;
};
}
