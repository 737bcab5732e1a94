/*
 * Adapts host object collections to the IValueFile and IValueTable interfaces by reflection. A
 * provider opens a named collection, a value file wraps each found object in a new table, and each
 * table reads that object's public fields by name. CIntPtrHandleManufacturer maps objects to small
 * integer IntPtr handles, and ValueFileWrapper issues table handles from one value file and
 * records them so NotifyDestroy can release them together.
 */
using System.Reflection;
using System.Collections.Generic;

class CReflectionValueTable : IValueTable
{
    object m_o;
	System.Type m_t;
    string m_name;

    public CReflectionValueTable( string name, object data_source )
    {
        m_name = name;
        m_o = data_source;
		m_t = data_source.GetType();
    }

    FieldInfo get_field_info( string key )
    {
		// Type.GetField with only a name finds public fields, matched case-sensitively; properties
		// are not found.
		return m_t.GetField( key );
    }

    bool has_field( string key )
    {
        var has = get_field_info(key) != null;
        return has;
    }

    /// <summary>
    /// Asserts that the field exists, is not null and has type T. The value arrives boxed, so an
    /// int field requested as float fails the type check and the cast throws.
    /// </summary>
    T must_get_field<T>( string key )
    {
        var field = get_field_info( key );

        DORNEMEXDebug.Assert(field != null, 
            string.Format("CReflectionValueTable: table[{0}] has no field [{1}]", m_name, key) );

        var ret = field.GetValue(m_o);

        DORNEMEXDebug.Assert(ret != null, 
            string.Format("CReflectionValueTable: {0}.{1} is null?", m_name, key) );

        DORNEMEXDebug.Assert(ret is T,
            string.Format("CReflectionValueTable: {0}.{1} is wrong type.", m_name, key),
            string.Format("[expected {0} was {1}]", typeof(T), ret.GetType()));

        return (T)ret;
    }

    #region IValueTable impl

    string IValueTable.GetName() {
        return m_name;
    }

    bool IValueTable.HasValue (string key)
    {
        return has_field(key);
    }

    float IValueTable.GetReal (string key)
    {
        return must_get_field<float>(key);
    }

    int IValueTable.GetInt (string key)
    {
        return must_get_field<int>(key);
    }

    bool IValueTable.GetBool (string key)
    {
        return must_get_field<bool>(key);
    }

    CalmeNo.Point3D IValueTable.GetPoint3D (string key)
    {
        return must_get_field<CalmeNo.Point3D>(key);
    }

    string IValueTable.GetString (string key)
    {
        return must_get_field<string>(key);
    }

    /// <summary>
    /// The field holds a Point2D range, and the result is interpolated between its x and y at t.
    /// </summary>
    float IValueTable.GetScale (string key, float t)
    {
        var p = must_get_field<CalmeNo.Point2D>(key);
        return DORNEMEXMath.Interpolate(p.x, p.y, t);
    }

    #endregion
}

class CValueFile : IValueFile
{
    NHostData.IValueFileObjectCollection m_dc;

    public CValueFile( NHostData.IValueFileObjectCollection dc )
    {
        m_dc = dc;
    }
    
    /// <summary>
    /// Returns null for a missing name, and otherwise a new table object on each call.
    /// </summary>
    IValueTable IValueFile.Try( string name )
    {
        var o = m_dc.GetObject(name);
        if( o == null ) {
            return null;
        }
        return new CReflectionValueTable(name, o);
    }

    IValueTable IValueFile.TryByIndex( int idx )
    {
        string name;
        // The index lookup also supplies the table's name.
        var o = m_dc.GetObjectByIndex(out name, idx);
        if( o == null ) {
            return null;
        }
        return new CReflectionValueTable(name, o);
    }
}

class CValueFileProvider : IValueFileProvider
{
    NHostData.IValueFileObjectCollectionProvider m_dcp;

    public CValueFileProvider( NHostData.IValueFileObjectCollectionProvider dcp )
    {
        m_dcp = dcp;
    }

    IValueFile IValueFileProvider.Try( string name )
    {
        var o = m_dcp.GetObjectCollection(name);
        if( o == null ) {
            return null;
        }
        return new CValueFile(o);
    }

    IValueTable IValueFileProvider.TryTrackInfoTable(string name)
    {
        var o = m_dcp.GetTrackInfoObject(name);
        if( o == null ) {
            return null;
        }
        return new CReflectionValueTable(name, o);
    }
    
}

/// <summary>
/// Handles come from a counter that runs 1 to 1,000,000 and then wraps, skipping zero and any
/// handle still live.
/// </summary>
class CIntPtrHandleManufacturer // IValueTable<-->IntPtr
{
    Dictionary<System.IntPtr, object> m_live_handles;
    int m_cur_h;

    public CIntPtrHandleManufacturer()
    {
        m_live_handles = new Dictionary<System.IntPtr, object>();
        m_cur_h = 0;
    }

    public System.IntPtr GetNULL()
    {
        return System.IntPtr.Zero;
    }

    public System.IntPtr CreateHandle(object val)
    {
        // Null maps to IntPtr.Zero and is never stored.
        if (val == null)
        {
            return GetNULL();
        }

        // At 1000000 the next step exceeds the limit and resets to 1; if 1 is still live the loop
        // moves on to 2.
        do {
            ++m_cur_h;
            if (m_cur_h > 1000000) {
                m_cur_h = 1;
            }
        } while ((System.IntPtr)m_cur_h == GetNULL() || m_live_handles.ContainsKey((System.IntPtr)m_cur_h));

        m_live_handles.Add((System.IntPtr)m_cur_h, val);
        return (System.IntPtr)m_cur_h;
    }

    public void DestroyHandle(System.IntPtr p)
    {
        // Destroying an unknown handle asserts; removing a missing key leaves the dictionary
        // unchanged.
        DORNEMEXDebug.Assert( m_live_handles.ContainsKey(p) );
        m_live_handles.Remove(p);
    }

    public T GetObject<T>(System.IntPtr handle) where T : class
    {
        // Zero returns null without any lookup.
        if (System.IntPtr.Equals(handle, GetNULL()))
        {
            return null;
        }

        DORNEMEXDebug.Assert( m_live_handles.ContainsKey(handle), "Invalid handle" );
        
        // A stored object of another type becomes null here and trips the next assert.
        var o = m_live_handles[handle] as T;

        DORNEMEXDebug.Assert( o != null, "Handle was incorrect type" );

        return o;
    }

    public void FreeAllHandles()
    {
        // Clears every handle, including ones a ValueFileWrapper still lists.
        m_live_handles.Clear();
    }
}

class ValueFileWrapper
{
    /// <summary>
    /// Handles this wrapper issued, released by NotifyDestroy through the manufacturer, which other
    /// wrappers may share.
    /// </summary>
    List<System.IntPtr> m_vt_handles;
    CIntPtrHandleManufacturer m_hm;
    IValueFile m_vf;

    public ValueFileWrapper(IValueFile vf, CIntPtrHandleManufacturer hm)
    {
        m_vf = vf;
        m_hm = hm;
        m_vt_handles = new List<System.IntPtr>();
    }

    System.IntPtr make_handle(IValueTable vt)
    {   
        var nh = m_hm.CreateHandle(vt);
        // Missing tables yield Zero and are not recorded.
        if (nh != m_hm.GetNULL())
        {
            m_vt_handles.Add(nh);
        }
        return nh;
    }
    
    public void NotifyDestroy()
    {
        // The list is not cleared, so each recorded handle is destroyed once per call.
        foreach( var h in m_vt_handles ) {
            m_hm.DestroyHandle(h);
        }
    }

    /// <summary>
    /// Returns IntPtr.Zero when the value file has no table of that name.
    /// </summary>
    public System.IntPtr TryTable(string name)
    {
        var vt = m_vf.Try(name);
        return make_handle(vt);
    }

    public System.IntPtr TryTableByIndex(int idx)
    {
        var vt = m_vf.TryByIndex(idx);
        return make_handle(vt);
    }
}
