/*
 * Per-user progress in a net session, from lobby to finished.
 */
using System.Xml.Serialization;


namespace DORNEMEX.NG{
public enum NetGameUserState
{ 
    INVALID,
    LOBBY,
    LOADED_AND_SYNCED,
    FINISHED
}
}
