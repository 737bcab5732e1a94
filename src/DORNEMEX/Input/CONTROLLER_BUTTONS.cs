/*
 * Logical controller buttons; LENGTH follows the last button and so equals their count, 11.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Input{
public  enum CONTROLLER_BUTTONS
{
    ACCEPT,
    CANCEL,
    ALT1,
    ALT2,
    START,
    D_PAD_DOWN,
    D_PAD_LEFT,
    D_PAD_RIGHT,
    D_PAD_UP,
    R_SHOULDER,
    L_SHOULDER,    
    LENGTH,
};
}
