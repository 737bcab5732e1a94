/*
 * Identifies a controller input as a pair of one digital and one analog control value, and gives
 * the pair value equality. The int constructors cast straight to the enums without checking the
 * range. Two instances are equal only when both fields match, and the hash combines both fields so
 * equal pairs hash the same.
 */
using DORNEMEX.Input;

namespace DORNEMEX.UI.Screens.Options_ControllerMapping
{
    public struct ControlType
    {
        public ControllerDigitalControlType         dig;
        public ControllerAnalogControlType          ana;

        public ControlType(ControllerDigitalControlType _dig, ControllerAnalogControlType _ana)
        {
            this.dig = _dig;
            this.ana = _ana;
        }
        public ControlType(int _dig, ControllerAnalogControlType _ana)
        {
            this.dig = (ControllerDigitalControlType)_dig;
            this.ana = _ana;
        }
        public ControlType(ControllerDigitalControlType _dig, int _ana)
        {
            this.dig = _dig;
            this.ana = (ControllerAnalogControlType)_ana;
        }
        public ControlType(int _dig, int _ana)
        {
            this.dig = (ControllerDigitalControlType)_dig;
            this.ana = (ControllerAnalogControlType)_ana;
        }
        bool eq(ControlType t2)
        {
            return this.dig == t2.dig && this.ana == t2.ana;
        }
        public static bool operator==(ControlType t1, ControlType t2)
        {
            return t1.eq(t2);
        }
        public static bool operator!=(ControlType t1, ControlType t2)
        {
            return !t1.eq(t2);
        }
        /// <summary>
        /// Returns false for null or any other type before comparing fields through the ==
        /// operator.
        /// </summary>
        public override bool Equals(object t2)
        {
            if (!(t2 is ControlType))
                return false;

            return this == (ControlType)t2;
        }

        public override int GetHashCode()
        {
            // XOR of the two field hashes. Equal pairs always give equal hashes, while different
            // pairs may still collide.
            return this.dig.GetHashCode() ^ this.ana.GetHashCode();
        }
    }
}
