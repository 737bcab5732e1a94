/*
 * Provides an enumerator of web results for going online and a notification for being online.
 */
using System.Collections;
using System.Collections.Generic;
using WebAPI;

public interface IPlatformOnlineHook
{
	IEnumerator<IWWWResult> BecomeOnline();
	void NotifyOnline();
}
