/*
 * Sponsor entry asset holding a sponsor id asset, a base name and a car model, read through
 * IPrimarySponsorInfo. The file also declares the record type used for its CSV import.
 */
using System;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.DriverData;

public class PrimarySponsorInfoCSVImportData
{
	public string    sponsorId;
	public string    baseName;
    public CarModel  carModel;
}

[System.Serializable]
public class PrimarySponsorInfo : ScriptableObject, IPrimarySponsorInfo, ICSVImporter<PrimarySponsorInfoCSVImportData>
{
	[SerializeField]
	SponsorIdAsset m_sponsor_id_asset;
	[SerializeField]
	string         m_base_name;
    [SerializeField]
    CarModel         m_car_model;

	public bool ImportFromCSVData( PrimarySponsorInfoCSVImportData csv)
    {
		return true;
	}
    public string baseName { get{ return m_base_name; } }
    public CarModel carModel { get{ return m_car_model; } }

    /// <summary>
    /// Reads through the sponsor id asset, so m_sponsor_id_asset has to be assigned.
    /// </summary>
    public SponsorId id { get { return m_sponsor_id_asset.id; } }
}
