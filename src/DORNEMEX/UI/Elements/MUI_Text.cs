/*
 * Caches the Text component that RequireComponent guarantees on this object in a private property
 * set at awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    [RequireComponent(typeof(Text))]
    public class MUI_Text : AValuelessElement
    {
        Text m_text { get; set; }
        protected override void Element_Awake()
        {
            m_text = GetComponent<Text>();
        }

    }
}
