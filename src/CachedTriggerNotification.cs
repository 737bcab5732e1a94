/*
 * Plain struct pairing a native user pointer with an integer surface type.
 */
using System;

#pragma warning disable 0169

public struct CachedTriggerNotification
{
	public IntPtr      user;
	public int         surface_type;
}
