/*
 * Converts child components implementing ISerializableScenarioObject to and from plain data
 * objects beneath a parent transform. Serializing finds the child component or components and
 * casts each one's Get result to the requested data type; deserializing creates a new GameObject
 * with the component per data object, calls Set, then parents it. A null data object or array
 * succeeds without creating anything.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to serialize a scenario
/// </summary>
public class ScenarioSerializer
{


    public static OutT SerializeChild<OutT, T>(Transform parent_xform) where OutT : class where T : MonoBehaviour, ISerializableScenarioObject
    {

        T child = DORNEMEXUtil.GetChildComponent<T>(parent_xform);

        ISerializableScenarioObject cast_to_interface = child;
        return (OutT)cast_to_interface.Get();

    }

    public static OutT[] SerializeChildren<OutT, T>(Transform parent_xform) where OutT : class where T : MonoBehaviour, ISerializableScenarioObject
    {
        List<T> list_of_children = DORNEMEXUtil.GetChildComponents<T>(parent_xform);
        // No children gives null, not an empty array; DeserializeChildren accepts null as nothing
        // to create.
        if (list_of_children.Count == 0)
            return null;

        OutT[] arr = new OutT[list_of_children.Count];
        for (int i = 0; i < list_of_children.Count; ++i)
        {
            ISerializableScenarioObject cast_to_interface = list_of_children[i];
            arr[i] = (OutT)cast_to_interface.Get();
        }

        return arr;
    }

    public static bool DeserializeChild<T>(Transform parent_xform, object o) where T : MonoBehaviour, ISerializableScenarioObject
    {
        if (o == null)
            return true;

        GameObject child = new GameObject("qbaz", typeof(T));
        T t = child.GetComponent<T>();
        bool b = t.Set(o);
        t.transform.parent = parent_xform;

        return b;
    }

    public static bool DeserializeChildren<T>(Transform parent_xform, object[] o) where T : MonoBehaviour, ISerializableScenarioObject
    {
        if (o == null)
            return true;

        for (int i = 0; i < o.Length; ++i)
        {
            // Stops at the first failed Set; children made before it stay attached.
            if (!DeserializeChild<T>(parent_xform, o[i]))
                return false;
        }

        return true;
    }
}
