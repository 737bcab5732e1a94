/*
 * Kinds of track, valued 0 to 4 in declaration order.
 */
namespace DORNEMEX.TrackData
{
  public enum TrackType
  {
    SHORT,
    NORMAL,
    SPEEDWAY,
    ROAD,
    DIRT
  }
}
