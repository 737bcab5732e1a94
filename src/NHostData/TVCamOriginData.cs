/*
 * A camera origin: a 2D swap position and a TV camera group number.
 */
using CalmeNo;

namespace NHostData
{
    public struct TVCamOriginData
    {
        public Point2D swap_pos;
        public int tvcam_group;
    }
}
