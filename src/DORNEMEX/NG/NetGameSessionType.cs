/*
 * Net game session kinds: host, normal, no rules and duel.
 */
using System.Xml.Serialization;


namespace DORNEMEX.NG{
public enum NetGameSessionType
{ 
    INVALID,
    HOST,
    NORMAL,
    NO_RULES,
    DUEL
}
}
