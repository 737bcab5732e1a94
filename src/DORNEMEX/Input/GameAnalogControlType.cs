/*
 * Game-level analog controls, separate from the controller axes; MAX is 15, the count of real
 * controls.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public  enum GameAnalogControlType
{
    STEER,
    STEER_LEFT,
    STEER_RIGHT,
    THROTTLE,
    BRAKE,
    CLUTCH,
    LOOK,
    LOOK_LEFT,
    LOOK_RIGHT,
    BLIMP_R_TRIGGER,
    BLIMP_L_STICK_X,
    BLIMP_L_STICK_Y,
    BLIMP_R_STICK_X,
    BLIMP_R_STICK_Y,
    REPLAY_SHUTTLE,    
    MAX,
};
}
