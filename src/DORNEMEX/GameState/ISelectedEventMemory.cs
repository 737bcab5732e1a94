/*
 * Remembers a selected event index for each track.
 */
using System.Xml.Serialization;
using UnityEngine;


namespace DORNEMEX.GameState{
public interface ISelectedEventMemory {
int GetSelectedEventIdx(TrackId track_id);
void SetSelectedEventIdx(TrackId track_id, int event_idx);
}
}
