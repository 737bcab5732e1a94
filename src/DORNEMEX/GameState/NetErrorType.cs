using System.Xml.Serialization;
using ExpressDataUtils;


namespace DORNEMEX.GameState{
public enum NetErrorType {
SomeKindOfError,
UserGotBootedFromGameSession,
Invisible
};
}
