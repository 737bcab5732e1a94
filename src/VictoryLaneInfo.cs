/*
 * Describes one victory lane setup as an asset: the victory sequence position and rotation, the
 * sky dome rotation and the skyDomeTODHour value, all serialized and exposed read-only. The CSV
 * data class lists the same values with a string id.
 */
using UnityEngine;
using DORNEMEX;

public class VictoryLaneInfoCSVImportData
{
    public string  id;		//maps directly to idAssetData guid
    public Vector3 victorySequencePos;
    public Vector3 victorySequenceRotation;
    public Vector3 skyDomeRotation;
    public float skyDomeTODHour;
}
[System.Serializable]
public class VictoryLaneInfo : ScriptableObject, IVictoryLaneInfo, ICSVImporter< VictoryLaneInfoCSVImportData >, IIdResourceType< VictoryLaneId >
{
    public bool ImportFromCSVData(VictoryLaneInfoCSVImportData csv)
    {
        return true;
    }

    public VictoryLaneId id
    { get { return _id; } }
    public Vector3 victorySequencePos
    { get { return _victorySequencePos; } }
    public Vector3 victorySequenceRotation
    { get { return _victorySequenceRotation; } }
    public Vector3 skyDomeRotation
    { get { return _skyDomeRotation; } }
    public float skyDomeTODHour
    { get { return _skyDomeTODHour; } }

    /// <summary>
    /// Unlike UpgradeInfo, the id is serialized directly rather than read through an id asset.
    /// </summary>
    [SerializeField] private VictoryLaneId _id;
    [SerializeField] private Vector3 _victorySequencePos;  
    [SerializeField] private Vector3 _victorySequenceRotation;  
    [SerializeField] private Vector3 _skyDomeRotation;
    [SerializeField] private float _skyDomeTODHour;
}
