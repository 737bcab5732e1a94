using DORNEMEX;
using UnityEngine;
/// <summary>
/// Serializable so the id can live as a field on an UpgradeInfo asset and be compared by value.
/// </summary>
[System.Serializable]
public class UpgradeId : BaseIdType< string, UpgradeId >
{
	public UpgradeId() : base(){}
    private UpgradeId(string val) : base(val) { }
    /// <summary>
    /// Sentinel meaning "no upgrade"; hasPrerequisite compares against this instance, so an empty
    /// prerequisite must be stored as this value, not as null.
    /// </summary>
    public static UpgradeId NullUpgradeId = new UpgradeId("<NULL>");
    //static members
    public static readonly UpgradeId MOMENTUM_UPGRADE_ID = new UpgradeId("momentum");
}
public class UpgradeIdAsset : BaseIdAsset< string, UpgradeId >
{
	public UpgradeIdAsset() : base(){}
}
//==========================================================================
public class UpgradeInfoCSVImportData
{
    public string  id;                      //maps directly to idAssetData id
    public DORNEMEX.UpgradeData.UpgradeType type;
    public int sortValue;           //allows us to data-drive how upgrades sort/display
    public string  prerequisiteId;   //maps directly to idAssetData id
    public int     price;                   //I know this is a redundant  field with the upgrade id
    public string  upgradeName;             //maps directly to info_name stringTable entry
    public string  shortName;               //maps directly to info_short_name stringTable entry
    public string  displayBenefit;          //maps directly to info_benefit stringTable entry
    public string  displayDescription;      //maps directly to info_description stringTable entry
    public float   upg_powerFactor;
    public float   upg_redlineFactor;
    public float   upg_torquePeakRpmFactor;
    public float   upg_powerPeakRpmFactor;
    public float   upg_massFactor;
    public float   upg_dragFactor;
    public float   upg_frontGrip;
    public float   upg_rearGrip;
    public float   upg_frontDownforce;
    public float   upg_rearDownforce;
    public float   upg_frontCompliance;
    public float   upg_rearCompliance;
    public float   upg_brakeForce;
    public float   upg_damageFactor;
    public float   upg_breakdownFactor;
    public float upg_pitcrewSpeed;
    public float upg_pitcrewMistakeFactor;
    public float upg_ss_dragFactor;
    public float upg_ss_powerFactor;
    public float upg_dirt_powerFactor;
    public float upg_dirt_frontGrip;
    public float upg_dirt_rearGrip;
}
//==========================================================================
[System.Serializable]
public class UpgradeInfo : ScriptableObject, IUpgradeInfo, ICSVImporter< UpgradeInfoCSVImportData >, IIdResourceType< UpgradeId >
{
    /// <summary>
    /// Folder where the upgrade assets are expected to live.
    /// </summary>
    private const string BASE_PATH = "Assets/DORNEMEX/Data/GameData/Upgrades/";
    public UpgradeInfo()
    {
    }
    /// <summary>
    /// Returns true without reading csv, so an import through this path leaves every serialized
    /// field as it was.
    /// </summary>
    public bool ImportFromCSVData(UpgradeInfoCSVImportData csv)
    {
        return true;
    }
    //-----------------------------------------------------
    //Interface Overrides
    public DORNEMEX.UpgradeData.UpgradeType type
    {get { return _type;}}
    public int sortValue
    {get { return _sortValue;}}
    public int price
    {get { return _price; }}
    public string upgradeName
    { get{return _upgradeName;}}
    public string shortName
    {get { return _shortName; }}
    public string displayBenefit
    { get{return _displayBenefit; }}
    public string displayDescription
    {get { return _displayDescription; }}
    public bool hasPrerequisite
    {
        // Uses the != operator of the id type; a prerequisite left null in the asset is not equal
        // to the sentinel and so reports true here.
        get {return _prerequisite != UpgradeId.NullUpgradeId; }
	}

    public UpgradeId prerequisite    
	{get{return _prerequisite; }}
	//---------------------------------------
	public DORNEMEX.UpgradeData.ICarUpgradeDeltas upgradeDeltas
	{
		get { return _upgradeDeltas; }
	}
	//---------------------------------------
	public UpgradeId id
	{ get { return _id_asset.id;} }
	//---------------------------------------
    public static int SortByPrice(IUpgradeInfo a, IUpgradeInfo b)
	{
        // Ascending by price, for use as a Comparison with List.Sort. Subtraction can overflow
        // when prices lie more than int.MaxValue apart; for example, int.MinValue minus 1 wraps to
        // a positive result.
        return a.price - b.price;
	}
	//---------------------------------------
    public static int SortBySortValue(IUpgradeInfo a, IUpgradeInfo b)
    {
        // Ascending by sortValue; the same overflow limit as SortByPrice applies.
        return a.sortValue- b.sortValue;
    }
	//---------------------------------------
    [SerializeField] private UpgradeIdAsset _id_asset;          //maps directly to idasset name
    [SerializeField] private DORNEMEX.UpgradeData.UpgradeType    _type;
    [SerializeField] private int _sortValue;            //allows us to data-drive how upgrades sort/display
    [SerializeField] private UpgradeId _prerequisite;
    [SerializeField] private int _price;                    //I know this is a redundant cs field with the upgrade id
    [SerializeField] private string _upgradeName;              //maps directly to info_name stringTable entry
    [SerializeField] private string _shortName;                //maps directly to info_short_name stringTable entry
    [SerializeField] private string _displayBenefit;           //maps directly to info_benefit stringTable entry
    [SerializeField] private string _displayDescription;       //maps directly to info_description stringTable entry
    [SerializeField] private DORNEMEX.UpgradeData.CarUpgradeDeltas _upgradeDeltas;

}
