/*
 * A single private int priority, left at its default unless set through marshalling.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PS4.Wheel{
 public struct SceUserServiceInitializeParams
{
    int priority; 
};
}
