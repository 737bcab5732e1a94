/*
 * Network error kinds: a general error, being booted from a session, and Invisible.
 */
using System.Xml.Serialization;


namespace DORNEMEX.GameState{
public enum NetErrorType {
SomeKindOfError,
UserGotBootedFromGameSession,
Invisible
};
}
