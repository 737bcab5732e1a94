/*
 * Editor-created pack description asset holding an id, display order, name, icon, sponsorship flag
 * and scenario file paths, read through IScenarioPackInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu( fileName = "ScenarioPackInfo.asset", menuName = "DORNEMEX/ScenarioPackInfo" )]
public class ScenarioPackInfo : ScriptableObject, IScenarioPackInfo
{
	[SerializeField]
	private ScenarioPackId  m_id;

    [SerializeField]
    int            m_display_order;

    [SerializeField]
    string         m_name;

    [SerializeField]
    Sprite         m_icon;

    [SerializeField]
    bool           m_is_sponsored;

    [SerializeField]
    List<string>   m_scenario_path;

    public int displayOrder{ get{ return m_display_order; } }
    public string packName{ get{ return m_name; } }
    public Sprite icon{ get{ return m_icon; } }
    public bool isSponsored { get { return m_is_sponsored; } }
    /// <summary>
    /// Returns the serialized list itself, so any change a caller makes also changes the asset's
    /// list.
    /// </summary>
    public List<string> scenarioPaths{ get{ return m_scenario_path; } }

    public ScenarioPackId id{ get { return m_id; } }
}
