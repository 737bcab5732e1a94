/*
 * An element type with no members, adding nothing to AValuelessElement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MUI_StretchyRect : AValuelessElement
    {
        
    }
}
