/*
 * A snapshot of one wheel, filled by reference from XboxWheelDLLImport.GetWheelState. It holds
 * float axes, gear and capability data, and one bool per button. As a C# struct it marshals in
 * declaration order, and each bool marshals by default as a 4-byte value.
 */
namespace DORNEMEX.Platform.XboxOne
{
    public struct XboxWheelState
    {
        public long l_timestamp;

        public bool b_has_clutch;

        public bool b_has_h_pattern_shifter;
        public int i_max_gears;

        public float f_brake;
        public float f_clutch;
        public float f_throttle;
        public float f_rotation;
        public float f_powerlevel;

        public int i_gear;
        public int i_max_rotation;

        public bool b_a;
        public bool b_b;
        public bool b_x;
        public bool b_y;
        public bool b_rpaddle;
        public bool b_lpaddle;
        public bool b_dpad_up;
        public bool b_dpad_down;
        public bool b_dpad_left;
        public bool b_dpad_right;
        public bool b_menu;
        public bool b_view;
    }
}
