/*
 * Stages of a net game session, from lobby to postrace.
 */
using System.Xml.Serialization;


namespace DORNEMEX.NG{
public enum NetGameSessionState
{ 
    INVALID,
    LOBBY,
    LOAD_AND_SYNC,
    RACING,
    POSTRACE
}
}
