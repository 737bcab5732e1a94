/*
 * Game-level digital controls queried through IPlayerControls and IGameControllerState, numbered 0
 * to 49, with MAX at 50 as their count; unlike the controller-side enum, it has no range aliases.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public  enum GameDigitalControlType
{
    UI_UP,
    UI_DOWN,
    UI_LEFT,
    UI_RIGHT,
    UI_DIGITAL_UP,
    UI_DIGITAL_DOWN,
    UI_DIGITAL_LEFT,
    UI_DIGITAL_RIGHT,
    UI_ANALOG_UP,
    UI_ANALOG_DOWN,
    UI_ANALOG_LEFT,
    UI_ANALOG_RIGHT,
    UI_ACCEPT,
    UI_CANCEL,
    UI_ALT_1,
    UI_ALT_2,
    UI_START,
    UI_SELECT,
    UI_SKIP_ANIMATION,
    UI_NEXT_PAGE, 
    UI_PREV_PAGE,
    UI_SCROLL_UP,
    UI_SCROLL_DOWN,
    PAUSE, 
    TOGGLE_MIRROR,
    RACE_INFO, 
    CAR_INFO,
    CHANGE_VIEW,
    SHIFT_UP  ,
    SHIFT_DOWN,
    HELP,
    DIG_STEER_LEFT,    
    DIG_STEER_RIGHT,   
    DIG_THROTTLE,      
    DIG_BRAKE,         
    /// <summary>
    /// FREE_SHIFT_R and FREE_SHIFT_1 to FREE_SHIFT_6 give seven gear selections, one more numbered
    /// gear than the controller-side SHIFT_1 to SHIFT_5.
    /// </summary>
    FREE_SHIFT_R, 
    FREE_SHIFT_1, 
    FREE_SHIFT_2,
    FREE_SHIFT_3,
    FREE_SHIFT_4,
    FREE_SHIFT_5,
    FREE_SHIFT_6,
    BLIMP_R_BUMPER,
    BLIMP_DPAD_LEFT,
    BLIMP_DPAD_RIGHT,
    BLIMP_DPAD_UP,
    BLIMP_DPAD_DOWN,
    REPLAY_FF,
    REPLAY_REW,
    REPLAY_PAUSE,
    MAX
};
}
