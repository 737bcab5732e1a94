/*
 * Value files and tables are addressed by IntPtr handles: opened by name or index, forgotten one
 * at a time or all abandoned at once, and read through the IValueTable that GetVT returns.
 */
using System;
using CalmeNo;

internal interface IIntPtrValueFileService
{
	IntPtr TryFile(string name);
	void ForgetFile(IntPtr p);
	void AbandonAllHandles();
	IntPtr TryTable(IntPtr vf, string name);
	IntPtr TryTableByIndex(IntPtr vf, int idx);
	IntPtr TryTrackInfoTable(string name);
	IValueTable GetVT(IntPtr p);
}
