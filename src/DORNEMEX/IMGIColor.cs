/*
 * Exposes one Unity Color through GetColor.
 */
using UnityEngine;

namespace DORNEMEX
{
    public interface IMGIColor
    {
        Color GetColor();
    }
}
