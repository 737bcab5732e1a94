/*
 * Supplies the driver texture and pitbox graphics for a car index.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Pitboxes{
public interface IPitboxGraphicalObjectCreator
{
    Texture GetDriverTexture(int car_idx);
    PitboxGraphics GetPitboxGraphics(int car_idx);
}
}
