/*
 * Maps a named control on a named controller to a virtual control of type T.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PC{
public interface IInputMapping<T>
{
    string GetControlName();
    string GetControllerName();
    T GetVirtualControl();
}
}
