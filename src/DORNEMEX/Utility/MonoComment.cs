/*
 * Holds a free-text note on a GameObject, edited in the Inspector through a multi-line text area.
 */
using UnityEngine;

namespace DORNEMEX.Utility
{
    public class MonoComment : MonoBehaviour
    {
        [TextArea(rows: 5, maxLines: 3000)]
        public string comment;
    }
}
