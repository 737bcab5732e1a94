/*
 * Platform account layer: a user-create request stepped as an enumerator of web results, access to
 * the online and round hooks, a chat user id, and disposal.
 */
using System.Collections;
using System.Collections.Generic;
using WebAPI;

public interface IPlatformAuth
{
	IEnumerator<IWWWResult> MakeUserCreateRequest();
	void Dispose();
	IPlatformOnlineHook OnlineHook();
	IPlatformRoundHook RoundHook();
	int GetChatUserID();
}
