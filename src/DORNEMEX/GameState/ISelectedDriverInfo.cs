/*
 * Pairs a base persona with a car appearance for one selected driver.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISelectedDriverInfo {
PersonaId base_persona_id { get; }
CarAppearanceId appearance_id { get; }
}
}
