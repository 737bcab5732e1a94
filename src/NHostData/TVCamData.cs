/*
 * One TV camera: its position, Quat rotation and fov, plus boom end values and effect toggles for
 * fov, shake, rumble and hermite boom.
 */
using CalmeNo;

namespace NHostData 
{
    public struct TVCamData 
    {
        public int origin;
        public int cam_type;
        public Point3D pt;
        public Quat rot;
        public float fov;

        // boom additions
        public bool is_boom;
        public Point3D boom_end_pt;
        public Quat boom_end_rot;
        public float boom_end_fov;
        public bool funky_fov;
        public bool shakey;
        public bool rumble;
        public bool hermite_boom;
    }
}
