/*
 * Plain struct bundling two native pointers with an impulse, a position and an integer surface
 * type.
 */
using System;

using CalmeNo;

#pragma warning disable 0169

public struct CachedContactNotification
{
	public IntPtr       user;
	public Point3D      impulse;
	public Point3D      position;
	public int 			surface_type;
	public IntPtr       other;
}
