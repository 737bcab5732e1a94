using UnityEngine;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.Globals;

//For some reason this has to be out of the _Globals namespace,
//taking it out makes the editor have no idea what to do with editor
//serialization. No null ref exceptions - just go crazy weird-town giving
//fields the wrong value when editing.
//Explanation: Because Unity it's not happy when you specify a nonexisting path
//to an asset in the editor. Since this is editor serialization this is what causes it
//to bug out.
[System.Serializable]
public class LoadingIndicatorDefinition
{
    [SerializeField]
    LoadingIndicatorFactory.IndicatorType m_type;

    [SerializeField]
    GameObject m_indicator;

    public LoadingIndicatorFactory.IndicatorType type { get { return m_type; } }
    public GameObject indicator { get { return m_indicator; } }
}

public class LoadingIndicatorFactory : Singleton<LoadingIndicatorFactory>
{
    public enum IndicatorType
    {
        GENERIC,
        TRACK_LOADING,
        BLACK
    }

    Dictionary<IndicatorType, List<GameObject>> m_indicators = new Dictionary<IndicatorType, List<GameObject>>();
    GameObject m_current_indicator;

    public static void AddLoadingIndicator(LoadingIndicatorDefinition definition)
    {
		// Indicators are grouped by type; several definitions may share one type.
		if (!Instance.m_indicators.ContainsKey(definition.type))
		{
			Instance.m_indicators.Add(definition.type, new List<GameObject>());
			Instance.m_indicators[definition.type].Add(definition.indicator);
		}
		else
		{
			Instance.m_indicators[definition.type].Add(definition.indicator);
		}
    }

    public static T CreateLoadingIndicator<T>(IndicatorType type) where T : class, ILoadingIndicator
    {
        // An existing indicator that already has component T is reused; otherwise it is destroyed
        // before a new one is made.
        if (Instance.m_current_indicator != null)
        {
            if (Instance.m_current_indicator.GetComponent<T>() != null)
            {
                return Instance.m_current_indicator.GetComponent<T>();
            }

            GameObject.DestroyObject(Instance.m_current_indicator);
        }

        // Looking up a type with no registered definitions throws, because the dictionary indexer
        // has no entry.
        for (int i = 0; i < Instance.m_indicators[type].Count; i += 1)
        {
            T indicator = Instance.m_indicators[type][i].GetComponent<T>();
            if (indicator != null)
            {
                if(Instance.m_current_indicator != null)
                    GameObject.Destroy(Instance.m_current_indicator);
                // The first prefab of this type that carries T is instantiated and made
                // persistent; null is returned if none does.
                Instance.m_current_indicator = GameObject.Instantiate(Instance.m_indicators[type][i]) as GameObject;
                MonoPersister.MakePersistent(Instance.m_current_indicator);
                return Instance.m_current_indicator.GetComponent<T>();
            }
        }

        return null;
    }

}
