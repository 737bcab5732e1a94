/*
 * Receives the start of a round with platform user and correlation ids, and the end of the round.
 */
using WebAPI;

public interface IPlatformRoundHook
{
	void NotifyRoundStart(string platformUserId, string platformCorrelationId);
	void NotifyRoundEnd();
}
