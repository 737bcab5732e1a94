/*
 * One touch point: 16-bit x and y, an id byte and three reserve bytes, 8 bytes in all.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PS4.Wheel{
    public struct ScePadTouch
{
    public ushort x;
    public ushort y;	
	public byte id;		
	public byte reserve;
	public byte reserve2;
	public byte reserve3;
};
}
