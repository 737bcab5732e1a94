/*
 * Controller-side analog axes; MAX is 17, the count of real axes.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public  enum ControllerAnalogControlType
{
    L_STICK_X,
    L_STICK_Y,
    R_STICK_X, 
    R_STICK_Y,
    L_TRIGGER,
    R_TRIGGER,
    CLUTCH_PEDAL,
    UI_LEFTRIGHT,
    UI_UPDOWN,
    UI_SCROLL,
    STEERING,
    LOOK,
    REPLAY_SHUTTLE,
    BLIMP_L_STICK_X,
    BLIMP_L_STICK_Y,
    BLIMP_R_STICK_X,
    BLIMP_R_STICK_Y,
    MAX,
    /// <summary>
    /// These aliases bound the UI axes, values 7 through 16, ten in all; being explicitly assigned,
    /// they leave MAX unchanged.
    /// </summary>
    DISCRETE_SEMANTIC_CONTROLS_START = UI_LEFTRIGHT,
    DISCRETE_SEMANTIC_CONTROLS_END = MAX,
};
}
