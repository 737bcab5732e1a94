/*
 * Per-event race settings for a net game session: event, race length, wear, flags and stage
 * configuration.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public struct NGMSessionConfigureParams {
public EventId eventId;
public TrackSettingsConfig.RaceLengthType raceLength;
public TrackSettingsConfig.WearFactorType wearFactor;
public TrackSettingsConfig.FlagSettingsType flagSetting;
public PhysType.StageConfiguration stageCfg;
}
}
