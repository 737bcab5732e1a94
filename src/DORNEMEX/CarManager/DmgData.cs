using System;
using UnityEngine;

namespace DORNEMEX.CarManager
{
    /// <summary>
    /// The order is load-bearing: DmgConst ranges index into it, so inserting or moving a value
    /// shifts every range.
    /// </summary>
    public enum CarBlendShape
    {
        REAR_RIGHT,
        REAR_LEFT,
        REAR,
        LEFT,
        RIGHT,
        FRONT_RIGHT,
        FRONT_LEFT,
        FRONT,
        ROOF_FLAP_LEFT,
        ROOF_FLAP_RIGHT,
        HOOD_FLAP_LEFT,
        HOOD_FLAP_RIGHT,
        GAS,
        /// <summary>
        /// The blender's names: the four flaps it opens together, the end of the shapes a
        /// damage override copies, and the one blend slot past them that holds the pit box mirror.
        /// </summary>
        FLAPS_L = ROOF_FLAP_LEFT,
        FLAPS_R = ROOF_FLAP_RIGHT,
        FLAPS_BOTTOM_L = HOOD_FLAP_LEFT,
        FLAPS_BOTTOM_R = HOOD_FLAP_RIGHT,
        SHADOW = DmgConst.SHAPE_MAX,
        PIT_BOX_MIRROR = DmgConst.SHAPE_MAX
    }

    /// <summary>
    /// Offset applied to two blend shapes; shape1 and shape2 hold CarBlendShape values as uints.
    /// </summary>
    [Serializable]
    public struct DeltaData
    {
        [SerializeField]
        public Vector3 delta;
        [SerializeField]
        public uint shape1, shape2;
    }

    public static class DmgConst
    {
        /// <summary>
        /// Collision shapes are the half-open range 0 to 8, from REAR_RIGHT through FRONT.
        /// </summary>
        public const int COLLISION_SHAPE_MIN = 0;
        public const int COLLISION_SHAPE_MAX = 8;
        /// <summary>
        /// Flap shapes are the half-open range 8 to 12, the four ROOF and HOOD flaps.
        /// </summary>
        public const int FLAP_SHAPE_MIN = 8;
        public const int FLAP_SHAPE_MAX = 12;
        /// <summary>
        /// Equal to FLAP_SHAPE_MAX minus FLAP_SHAPE_MIN, which is 12 minus 8.
        /// </summary>
        public const int FLAP_CNT = 4;
        /// <summary>
        /// Total shape count; GAS at 12 sits outside both ranges.
        /// </summary>
        public const int SHAPE_MAX = 13;
    } 
}
