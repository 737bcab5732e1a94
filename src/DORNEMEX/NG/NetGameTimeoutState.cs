/*
 * Timeout states; the last three members use distinct negative values, away from INVALID 0 and
 * COUNTING 1.
 */
using System.Xml.Serialization;


namespace DORNEMEX.NG{
public enum NetGameTimeoutState
{ 
    INVALID,
    COUNTING,
    EXPIRED = -10,
    INFINITE = -20,
    UNKNOWN = -30
}
}
