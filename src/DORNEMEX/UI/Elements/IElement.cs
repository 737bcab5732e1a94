/*
 * Base for the UI element interfaces; it exposes the element's Unity Transform.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
    public interface IElement
    {
        Transform GetTransform();
    }
}
