/*
 * Base overlay visual. Its default transition just turns its GameObject on or off, and its
 * splitscreen clone is a sibling copy whose vertical anchors are squeezed into one viewport's
 * band.
 */
using System.Collections;
using UnityEngine;


using Overlay;
public class VisualComponent : MonoBehaviour, IVisual
{
	string IVisual.GetName() { return name; }
	public virtual IEnumerator StartTransition(Vis v, TransitionType tt)
	{
		bool	active = v == Vis.On;
		gameObject.SetActive(active);
		yield break;
	}
    private static Vector2 set_y(Vector2 v, float new_y)
    {
        v.y = new_y;
        return v;
    }
	public virtual IVisual CloneForSplitscreen(
        int viewport_idx,
        int viewport_cnt)
	{
        // Instantiate a duplicate of us.
        GameObject  g = Instantiate(gameObject, transform.parent);

        // The copy is placed directly after the original in its parent's child list.
        g.transform.SetSiblingIndex(transform.GetSiblingIndex() + 1);

        if (viewport_cnt == 1)
        {
            return g.GetComponent<IVisual>();
        }

        // re-anchor the new visual for splitscreen based on the viewport index
        Vector2 new_anchors = viewport_idx == 0
            ? new Vector2(0.5f, 1) // top half
            : new Vector2(0, 0.5f); // bottom half

        RectTransform  r = (RectTransform)g.transform;
        // Only the y anchors change, through DORNEMEXMath.Map with the band chosen above. Any
        // index other than 0 gets the bottom band, and with a single viewport the copy keeps its
        // anchors unchanged.
        r.anchorMax = set_y(
            r.anchorMax,
            DORNEMEXMath.Map(0, 1, new_anchors.x, new_anchors.y, r.anchorMax.y)
        );
        r.anchorMin = set_y(
            r.anchorMin,
            DORNEMEXMath.Map(0, 1, new_anchors.x, new_anchors.y, r.anchorMin.y)
        );
        return g.GetComponent<IVisual>();
    }
}
