/*
 * Control indexes passed to IControlProvider.GetControl. Values count up from 0 in order, so
 * CT_MAX, the last entry, equals 36, the number of controls before it.
 */
namespace NHostData
{
    public enum ControlType
    {
        /// <summary>
        /// The four __CT_SEL entries occupy 0 to 3. Inserting or removing any entry shifts every
        /// later value, including CT_MAX.
        /// </summary>
        __CT_SEL_UP = 0,
        __CT_SEL_DOWN,
        __CT_SEL_LEFT,
        __CT_SEL_RIGHT,
        CT_STEER_LEFT,
        CT_STEER_RIGHT,
        CT_STEER2_LEFT,
        CT_STEER2_RIGHT,
        CT_THROTTLE,
        CT_BRAKING,
        CT_DIG_THROTTLE,
        CT_DIG_BRAKING,
        CT_THROTTLE2,
        CT_BRAKING2,
        __CT_VIEW,
        __CT_RACE_INFO,
        __CT_CAR_INFO,
        CT_MIRROR_CONTROL,
        CT_E_BRAKE,
        CT_REVERSE,
        CT_CLUTCH,
        CT_UPSHIFT,
        CT_DOWNSHIFT,
        CT_HELP,
        CT_AIRLIFT,
        CT_HORN,
        CT_LOOK_LEFT,
        CT_LOOK_RIGHT,
        CT_LOOK_BACK,
        CT_FREE_GEAR_1,
        CT_FREE_GEAR_2,
        CT_FREE_GEAR_3,
        CT_FREE_GEAR_4,
        CT_FREE_GEAR_5,
        CT_FREE_GEAR_6,
        CT_FREE_REVERSE,
        CT_MAX
    };
}
