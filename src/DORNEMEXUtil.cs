/*
 * Static helpers over Unity's scene hierarchy and packed colors. The child lookups check only
 * direct children, while the InHierarchy variants search depth-first, checking the object itself
 * before each child subtree in order and returning the first match. Colors are unpacked from a
 * 0xAARRGGBB integer.
 */
using System.Collections.Generic;
using UnityEngine;

public class DORNEMEXUtil
{
    public DORNEMEXUtil()
    {

    }

    public static List<T> GetChildComponents<T>( Transform transform )
    {
        // Capacity is the child count; the list holds only children that have the component.
        var result = new List<T>( transform.childCount );

        for( int i=0;i<transform.childCount;i++ )
        {
            var t = transform.GetChild(i).gameObject.GetComponent<T>();
		    if( t == null ) {
			    continue;
		    }
            result.Add(t);
        }

        return result;
    }

    public static T GetChildComponent<T>( Transform transform )
    where T : class
    {
        for( int i=0;i<transform.childCount;i++ )
        {
            var t = transform.GetChild(i).gameObject.GetComponent<T>();
		    if( t == null ) {
			    continue;
		    }
            return t;
        }
        
        return null;
    }

    public static T GetChildComponentInHierarchy<T>( Transform transform )
    where T : class
    {
		// The starting transform is checked before any descendant.
		var t = transform.gameObject.GetComponent<T>();
		if( t != null ) {
			return t;
		}

        for( int i=0;i<transform.childCount;i++ )
        {
			t = GetChildComponentInHierarchy<T>(transform.GetChild(i));
			if( t != null ) {
                return t;
            }
        }

        return null;
    }
    
    public static T GetChildComponentInHierarchyWithName<T>( Transform transform, string name )
    where T : class
    {
        var t = transform.gameObject.GetComponent<T>();
        // The component and the name must be on the same object; a name match without the
        // component does not stop the search.
        if (t != null && transform.name == name)
        {
            return t;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            t = GetChildComponentInHierarchyWithName<T>(transform.GetChild(i), name);
            if (t != null)
            {
                return t;
            }
        }

        return null;
    }

    public enum FindObjectComponentVerbosity
    {
        WARN_ON_MISSING_OBJECTS,
        QUIET
    }

    public static T FindObjectComponent<T>( string object_name, FindObjectComponentVerbosity v = FindObjectComponentVerbosity.WARN_ON_MISSING_OBJECTS )
    where T : class
    {
        // GameObject.Find only sees active objects, so an inactive object with this name yields
        // null.
        var o = GameObject.Find(object_name);

	    if (o == null) {
		    return null;
	    }

	    var com = o.GetComponent<T>();

	    return com; 
    }


    /// <summary>
    /// Only direct children are compared by exact name, and the first match wins.
    /// </summary>
    public static GameObject FindChildWithName(GameObject parent, string name) {
	    var trans = parent.transform;
	    for(int i = 0; i < trans.childCount; i++) {
		    var child = trans.GetChild(i).gameObject;
		    if(child.name==name) {
			    return child;
		    }
	    }
	    return null;
    }

    /// <summary>
    /// 0x80FF0000 unpacks to red 255, green 0, blue 0 and alpha 128.
    /// </summary>
    public static Color32 MakeColor32(uint u)
    {
        return new Color32(
            (byte)   ((u >> 16) & 0xff),
            (byte)   ((u >>  8) & 0xff),
            (byte)   ((u >>  0) & 0xff),
            (byte)   ((u >> 24) & 0xff)
        );
    }

    public static Color32 MakeOpaqueColor32(uint u)
    {
        // Sets the top byte, so 0x00336699 becomes fully opaque with alpha 255.
        return MakeColor32(u | 0xff000000);
    }
}
