/*
 * Marker component carrying a single flag, traverse_children, with no behaviour.
 */
using UnityEngine;

public class VSIsPresentInSplitScreen : MonoBehaviour
{
    public bool traverse_children;
}
