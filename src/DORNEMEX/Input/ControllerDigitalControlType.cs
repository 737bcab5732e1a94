/*
 * Controller-side digital controls, numbered 0 to 46, with MAX at 47 as their count.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public  enum ControllerDigitalControlType
{
    START,
    SELECT,
    DPAD_UP,
    DPAD_DOWN,
    DPAD_LEFT,
    DPAD_RIGHT,
    NORTH,
    SOUTH,
    EAST,
    WEST,
    L_BUMPER,
    R_BUMPER,
    L_STICK,
    R_STICK,
    SHIFT_R,
    SHIFT_1,
    SHIFT_2,
    SHIFT_3,
    SHIFT_4,
    SHIFT_5,
    UI_ACCEPT,
    UI_CANCEL,
    UI_ALT1,
    UI_ALT2,
    UI_START,
    UI_NEXT_PAGE,
    UI_PREV_PAGE,
    TOGGLE_MIRROR,
    CHANGE_VIEW,
    RACE_INFO,
    CAR_INFO,
    PAUSE,
    SHIFT_UP,
    SHIFT_DOWN,
    DIG_STEER_LEFT,
    DIG_STEER_RIGHT,
    DIG_LOOK_LEFT,
    DIG_LOOK_RIGHT,
    DIG_THROTTLE,
    DIG_BRAKE,
    DIG_CLUTCH,
    DIG_REPLAY_SHUTTLE_LEFT,
    DIG_REPLAY_SHUTTLE_RIGHT,
    REPLAY_FF,
    REPLAY_REW,
    REPLAY_PAUSE,
    BLIMP_R_BUMPER,
    MAX,
    /// <summary>
    /// The platform defaults alias SOUTH 7 and EAST 8; since two names share each value, Enum
    /// ToString on 7 may return either name.
    /// </summary>
    PLATFORM_DEFAULT_SUBMIT_BUTTON = SOUTH,
    PLATFORM_DEFAULT_CANCEL_BUTTON = EAST,
    /// <summary>
    /// From UI_ACCEPT 20 up to MAX 47 lie the 27 values UI_ACCEPT through BLIMP_R_BUMPER.
    /// </summary>
    DISCRETE_SEMANTIC_CONTROLS_START = UI_ACCEPT,
    DISCRETE_SEMANTIC_CONTROLS_END = MAX,
};
}
