/*
 * Stores and returns the active set of settings overrides.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISettingsOverrider {
void SetSettingsOverrides(SettingsOverrides s);
SettingsOverrides GetSettingsOverrides();
}
}
