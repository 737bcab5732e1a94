/*
 * Exposes value files and tables to callers as IntPtr handles. Files come from a
 * CValueFileProvider built on the given collection provider. Each opened file is wrapped in a
 * ValueFileWrapper and registered with a CIntPtrHandleManufacturer. Table lookups on a file handle
 * go through that file's wrapper. Handles are released one at a time by ForgetFile or all together
 * by AbandonAllHandles.
 */
using NHostData;
internal class CIntPtrValueFileService : IIntPtrValueFileService
{
	CIntPtrHandleManufacturer m_hm;
	IValueFileProvider m_vfp;
	public CIntPtrValueFileService(IValueFileObjectCollectionProvider vocp)
	{
		m_vfp = new CValueFileProvider(vocp);
		m_hm = new CIntPtrHandleManufacturer();
	}
	ValueFileWrapper get_vf_wrapper(System.IntPtr p)
	{
		return m_hm.GetObject<ValueFileWrapper>(p);
	}

	/// <summary>
	/// A file that is not found returns the manufacturer's NULL handle instead of creating a
	/// wrapper.
	/// </summary>
	System.IntPtr IIntPtrValueFileService.TryFile(string name)
	{
		IValueFile vf = m_vfp.Try(name);
		if (vf == null) return m_hm.GetNULL();
		ValueFileWrapper vfo = new ValueFileWrapper(vf, m_hm);
		return m_hm.CreateHandle(vfo);
	}

	/// <summary>
	/// The wrapper is told it is being destroyed before its handle is removed, while it can still
	/// be looked up.
	/// </summary>
	void IIntPtrValueFileService.ForgetFile(System.IntPtr p)
	{
		ValueFileWrapper vfo = get_vf_wrapper(p);
		if (vfo != null)
			vfo.NotifyDestroy();
		m_hm.DestroyHandle(p);
	}

	System.IntPtr IIntPtrValueFileService.TryTrackInfoTable(string name)
	{
		IValueTable vt = m_vfp.TryTrackInfoTable(name);
		// A missing table yields the manager's NULL handle, which CreateHandle returns for null.
		return m_hm.CreateHandle(vt);
	}

	System.IntPtr IIntPtrValueFileService.TryTable(System.IntPtr vf, string name)
	{
		ValueFileWrapper vfo = get_vf_wrapper(vf);
		return vfo.TryTable(name);
	}

	System.IntPtr IIntPtrValueFileService.TryTableByIndex(System.IntPtr vf, int idx)
	{
		ValueFileWrapper vfo = get_vf_wrapper(vf);
		return vfo.TryTableByIndex(idx);
	}

	IValueTable IIntPtrValueFileService.GetVT(System.IntPtr p)
	{
		return m_hm.GetObject<IValueTable>(p);
	}

	void IIntPtrValueFileService.AbandonAllHandles()
	{
		m_hm.FreeAllHandles();
	}
}
