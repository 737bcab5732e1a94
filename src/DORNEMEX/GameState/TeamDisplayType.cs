using System.Xml.Serialization;
using ExpressDataUtils;


namespace DORNEMEX.GameState{
public enum TeamDisplayType {
TDT_JOINED_TEAM,
TDT_WAITING_FOR_OFFER,
TDT_HOT_SEATS_AVAILABLE,
TDT_UNAVAILABLE,
TDT_UNASSIGNED,
TDT_CONTRACTS_AVAILABLE
};
}
