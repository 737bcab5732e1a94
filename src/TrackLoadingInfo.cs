/*
 * Loading-screen entry asset. It stores the sponsor sprite name, a pro tip with its number and a
 * fallback screenshot name. The personas and the track come from a TrackLoadingInfoRef held in
 * _ref, which find_refs can fill by loading "Refs/" plus _refName from Resources.
 * ImportFromCSVData returns true without reading its argument.
 */
using UnityEngine;

public class TrackLoadingInfoCSVImportData
{
    public string refName;
    public string sponsor;
    public string driverProTip;
    public int proTipNumber;
    public string screenshot;
}

[System.Serializable]
public class TrackLoadingInfo : ScriptableObject, ITrackLoadingInfo, ICSVImporter<TrackLoadingInfoCSVImportData>
{
    [SerializeField] string _refName;
    [SerializeField] string _screenshot;

    [SerializeField] string _sponsor;
    [SerializeField] string _driverProTip;
    [SerializeField] int _protTipNumber;

    [SerializeField] TrackLoadingInfoRef _ref;

    public TrackLoadingInfo() { }

    public bool ImportFromCSVData(TrackLoadingInfoCSVImportData csv)
    {
        return true;
    }

	/// <summary>
	/// The persona and trackInfo getters dereference _ref, so it must be set, either serialized or
	/// by find_refs, before they are read.
	/// </summary>
	Persona      ITrackLoadingInfo.persona_cup          { get { return _ref.persona_cup; } }
	Persona      ITrackLoadingInfo.persona_xfinity      { get { return _ref.persona_xfinity; } }
	Persona      ITrackLoadingInfo.persona_truck        { get { return _ref.persona_truck; } }
	string       ITrackLoadingInfo.sponsor              { get { return _sponsor; } }
	string       ITrackLoadingInfo.driverProTip         { get { return _driverProTip; } }
	int          ITrackLoadingInfo.proTipNumber         { get { return _protTipNumber; } }
	ITrackInfo   ITrackLoadingInfo.trackInfo            { get { return _ref.trackInfo; } }

	string       ITrackLoadingInfo.screenshot           { get { return _screenshot; } }

    T get_resources<T>(string name) where T : Object
    {
        return Resources.Load<T>(name);
    }

    TrackLoadingInfoRef get_ref(string name)
    {
        // The path is relative to a Resources folder. Resources.Load returns null when nothing of
        // that type is found there.
        return get_resources<TrackLoadingInfoRef>("Refs/" + name);
    }

    void find_refs()
    {
        // A null or empty name logs an error and leaves any existing _ref untouched.
        if(string.IsNullOrEmpty(_refName) || _refName == string.Empty)
        {
            Debug.LogError("TrackLoadingInfo.find_ref : _refName is null");
            return;
        }

        // Replaces the serialized reference; if the load finds nothing, _ref becomes null.
        _ref = get_ref(_refName);
    }
}
