/*
 * Scales a set of UI children toward or away from the centre of their parent by remapping each
 * child's anchors with the screen scale factor from the player's settings. Initialize snapshots
 * the anchors of every direct child of the serialized parent, except children carrying the
 * abstainer component, then reads the scale and applies it. Update re-reads the scale every frame
 * and reapplies it only when the value has changed. Scaled anchors are always computed from the
 * snapshot rather than from the current anchors, so successive scale changes do not compound.
 * Until Initialize has run, Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using static DORNEMEX.GameState.Settings;
using System.Diagnostics;

namespace DORNEMEX
{
    /// <summary>
    /// Marker component with no members; collect_child_rts skips any direct child that has one.
    /// </summary>
    public class InGameScreenScalerAbstainer : MonoBehaviour
    { 
        // if attached, this object will not be scaled. Useful for elements that need their own scaling internally, such as the results chart
    }

    public class InGameScreenScaler : MonoBehaviour
    {
        /// <summary>
        /// Snapshot of one child's anchors taken at collection time, which apply_scale always
        /// starts from; orig_rect is kept only for the verbose log.
        /// </summary>
        class RectTransformScaleData
        {
            public readonly Vector2 orig_anchor_min;
            public readonly Vector2 orig_anchor_max;
            public readonly Rect orig_rect;

            public readonly RectTransform xf;

            public RectTransformScaleData(RectTransform r) 
            {
                // With a null transform every field keeps its default value.
                if (r != null)
                {
                    xf = r;
                    orig_rect = r.rect;
                    orig_anchor_min = r.anchorMin;
                    orig_anchor_max = r.anchorMax;
                }
            }
        }

        [UnityEngine.SerializeField]
        private GameObject m_element_parent;

        private List<RectTransformScaleData> m_rts;

        private float m_scale;

        [Conditional("VERBOSE")]
        private void log_verbose(string fmt, params object[] args)
        {
        }

        /// <summary>
        /// Outside play mode the settings are not read, and a scale of 1 leaves anchors where the
        /// snapshot had them.
        /// </summary>
        private float get_scale()
        {
            if (Application.isPlaying)
            {
                Data data = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();

                return data.screenScaleFactor;
            }
            else
            {
                return 1f;
            }
        }

        /// <summary>
        /// n0 and n1 are the ends of a band centred on 0.5 whose width is m_scale: for 0.8, n is
        /// 0.1, giving 0.1 and 0.9. Both anchor coordinates are passed to Map with the unit range
        /// and this band.
        /// </summary>
        private Vector2 scale_anchor(Vector2 a)
        {
            float n = (1f - m_scale) * .5f;
            float n0 = n;
            float n1 = 1f - n;

            a.x = DORNEMEXMath.Map(0f, 1f, n0, n1, a.x);
            a.y = DORNEMEXMath.Map(0f, 1f, n0, n1, a.y);

            return a;
        }

        private void apply_scale(RectTransformScaleData rt)
        {
            rt.xf.anchorMin = scale_anchor(rt.orig_anchor_min);
            rt.xf.anchorMax = scale_anchor(rt.orig_anchor_max);
        }

        /// <summary>
        /// Needs m_rts to be set, which only collect_child_rts does.
        /// </summary>
        private void apply_scale_to_rts()
        {
            foreach (RectTransformScaleData rt in m_rts)
            {
                log_verbose("InGameScreenScaler::apply_scale_to_rts {0} anchors={1},{2} orig_rect={3}", rt.xf.name, rt.orig_anchor_min, rt.orig_anchor_max, rt.orig_rect);
                apply_scale(rt);
            }
        }

        /// <summary>
        /// Only direct children are collected, not deeper descendants. The list is rebuilt on each
        /// call, so calling Initialize again captures whatever anchors the children have at that
        /// moment, including anchors that were already scaled.
        /// </summary>
        private void collect_child_rts()
        {
            m_rts = new List<RectTransformScaleData>();

            int num_children = m_element_parent.transform.childCount;
            for (int i = 0; i < num_children; ++i)
            {
                RectTransform rect_transform = m_element_parent.transform.GetChild(i).gameObject.GetComponent<RectTransform>();
                
                if (rect_transform != null)
                {
                    InGameScreenScalerAbstainer should_not_scale = rect_transform.GetComponent<InGameScreenScalerAbstainer>();
                    if (should_not_scale == null)
                    {
                        RectTransformScaleData rt = new RectTransformScaleData(rect_transform);
                        m_rts.Add(rt);
                    }
                    else
                    {
                        log_verbose("InGameScreenScaler: {0} has no scale.", rect_transform.gameObject.name);
                    }
                }
            }
        }

        /// <summary>
        /// m_rts is null until Initialize runs, so nothing is scaled before then; the Approximately
        /// check keeps anchors from being rewritten on every frame.
        /// </summary>
        void Update ()
        {
            if (m_rts != null)
            {
                float new_scale = get_scale();
                if (!Mathf.Approximately(new_scale, m_scale))
                {
                    m_scale = new_scale;
                    apply_scale_to_rts();
                }
            }
        }

        /// <summary>
        /// Order matters here: the children must be collected, and m_scale set, before
        /// apply_scale_to_rts reads both.
        /// </summary>
        public void Initialize()
        {
            collect_child_rts();
            m_scale = get_scale();
            apply_scale_to_rts();
        }
    }
}
