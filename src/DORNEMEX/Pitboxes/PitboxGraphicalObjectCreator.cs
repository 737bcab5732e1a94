/*
 * Explicitly implements IPitboxGraphicalObjectCreator, so both lookups work only through the
 * interface, forwarding each car index to the PitboxLoader singleton.
 */
using UnityEngine;
namespace DORNEMEX.Pitboxes {
internal class PitboxGraphicalObjectCreator : IPitboxGraphicalObjectCreator
{
    Texture IPitboxGraphicalObjectCreator.GetDriverTexture(int car_idx)
    {
        return PitboxLoader.Instance.GetPrimaryTexture(car_idx);
    }

    PitboxGraphics IPitboxGraphicalObjectCreator.GetPitboxGraphics(int car_idx)
    {
        return PitboxLoader.Instance.GetPitboxGraphics(car_idx);
    }
}
}
