/*
 * Serializable joystick snapshot made of eight integer axes and eight 32-bit button words, which
 * it unpacks into the flat arrays the input code reads. GetButtons expands the words in field
 * order into one bool per bit. GetAxes maps each axis through DORNEMEXMath.Map with a source range
 * of 0 to 65536 and a target range of 0 to 1. Both methods pass a running index by ref to a
 * helper, so each field fills the slots that follow the previous field's slots.
 */
using System;

namespace DORNEMEX.Platform.PC
{
    [Serializable]
    public struct DORNEMEXJoyState
    {
        public int axis0;
        public int axis1;
        public int axis2;
        public int axis3;
        public int axis4;
        public int axis5;
        public int axis6;
        public int axis7;
        public int buttons0;
        public int buttons1;
        public int buttons2;
        public int buttons3;
        public int buttons4;
        public int buttons5;
        public int buttons6;
        public int buttons7;

        private void get_dword_buttons(bool[] dst, int val, ref int dest_idx)
        {
            // Bit i of val goes to dst[dest_idx + i], so bit 0 of buttons1 lands in dst[32] and
            // bit 31 of buttons7 lands in dst[255]; dst must therefore hold at least 256 entries.
            for(int i = 0, c = 32; i < c; ++i)
            {
                dst[dest_idx] = (val & (1 << i)) != 0;
                ++dest_idx;
            }
        }

        public void GetButtons(bool[] dst)
        {            
            int idx = 0;
            get_dword_buttons(dst, buttons0, ref idx);
            get_dword_buttons(dst, buttons1, ref idx);
            get_dword_buttons(dst, buttons2, ref idx);
            get_dword_buttons(dst, buttons3, ref idx);
            get_dword_buttons(dst, buttons4, ref idx);
            get_dword_buttons(dst, buttons5, ref idx);
            get_dword_buttons(dst, buttons6, ref idx);
            get_dword_buttons(dst, buttons7, ref idx);
        }

        private void get_axis(float[] dst, int val, ref int dest_idx)
        {
            const float AXIS_RANGE = 65536.0f;
            dst[dest_idx]   = DORNEMEXMath.Map(0.0f, AXIS_RANGE, 0.0f, 1.0f, val);
            ++dest_idx;
        }

        /// <summary>
        /// Axis k goes to axes[k], so the array needs at least eight entries.
        /// </summary>
        public void GetAxes(float[] axes)
        {         
            int idx = 0;
            get_axis(axes, axis0, ref idx);
            get_axis(axes, axis1, ref idx);
            get_axis(axes, axis2, ref idx);
            get_axis(axes, axis3, ref idx);
            get_axis(axes, axis4, ref idx);
            get_axis(axes, axis5, ref idx);
            get_axis(axes, axis6, ref idx);
            get_axis(axes, axis7, ref idx);
        }
    }
}
