/*
 * Synchronization point kinds: RaceStart and SYF.
 */
using System.Xml.Serialization;


namespace DORNEMEX.NG{
public enum SyncPointType
{ 
    RaceStart, SYF
}
}
