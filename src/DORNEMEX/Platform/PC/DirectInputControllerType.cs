/*
 * PC DirectInput controller kinds: keyboard or game controller.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.Platform.PC{
public enum DirectInputControllerType {
KEYBOARD,
GAMECTRL
};
}
