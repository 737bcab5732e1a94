/*
 * Handles one incoming framework packet and returns an error object, or fills an outgoing packet
 * and reports whether one was made.
 */
using WebAPI;

public interface IPacketHandler 
{
	IWWWError HandleIncomingPacket(FrameworkNetPacket pw); 
	bool MakeOutgoingPacket(FrameworkNetPacket pw);
}
