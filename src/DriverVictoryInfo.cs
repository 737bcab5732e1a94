/*
 * Holds one driver's victory-lane appearance as an authored asset. It stores gender, on/off flags
 * with style, colour or material indices for skin, eyes, eyebrows, facial hair and hair, an
 * optional star-driver asset with skin and head indices, a body blendshape and a scale. Every
 * property returns its serialized field unchanged. The file also declares the string id type and a
 * matching CSV row shape.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.CharacterManager;
using System;

/// <summary>
/// String-valued id whose second type argument is the id class itself.
/// </summary>
public class DriverVictoryId : BaseIdType<string, DriverVictoryId>
{
    public DriverVictoryId() { }
    /// <summary>
    /// Passes the raw string to the base id type.
    /// </summary>
    public DriverVictoryId(string val) : base(val) { }
}

/// <summary>
/// One CSV row of victory info. Its fields mirror the asset's, but gender is text here and the
/// Gender enum on the asset.
/// </summary>
public class DriverVictoryInfoCSVImportData
{
    public string id;
    public string gender;
    public bool useSkin;
    public int skinMatIdx;
    public int eyeMatIdx;
    public bool useEyebrow;
    public int eyebrowStyleIdx;
    public int eyebrowColorIdx;
    public bool useFacialHair;
    public int facialHairStyleIdx;
    public int facialHairColorIdx;
    public bool useHair;
    public int hairStyleIdx;
    public int hairColorIdx;
    /// <summary>
    /// Pairs with starDriverAssetName and the driver skin and head indices below.
    /// </summary>
    public bool useDriver;
    public string starDriverAssetName;
    public int driverSkinIdx;
    public int driverHeadIdx;
    public int blendshapeBodyIdx;
    public float blendshapeBodyVal;
    public Vector3 scale;
}

[System.Serializable]
public class DriverVictoryInfo : ScriptableObject, IDriverVictoryInfo, ICSVImporter<DriverVictoryInfoCSVImportData>
{
    [SerializeField] private DriverVictoryId _id;
    public DriverVictoryId id { get { return _id; } }
    /// <summary>
    /// Serialized as the Gender enum, read by the same property that CustomDriverVictoryInfo fills
    /// from character state.
    /// </summary>
    [SerializeField] private Gender _gender;
    public Gender gender { get { return _gender; } }
    [SerializeField] private bool _useSkin;
    public bool useSkin { get { return _useSkin; } }
    [SerializeField] private int _skinMatIdx;
    public int skinMatIdx { get { return _skinMatIdx; } }
    [SerializeField] private int _eyeMatIdx;
    public int eyeMatIdx { get { return _eyeMatIdx; } }
    [SerializeField] private bool _useEyebrow;
    public bool useEyebrow { get { return _useEyebrow; } }
    [SerializeField] private int _eyebrowStyleIdx;
    public int eyebrowStyleIdx { get { return _eyebrowStyleIdx; } }
    [SerializeField] private int _eyebrowColorIdx;
    public int eyebrowColorIdx { get { return _eyebrowColorIdx; } }
    [SerializeField] private bool _useFacialHair;
    public bool useFacialHair { get { return _useFacialHair; } }
    [SerializeField] private int _facialHairStyleIdx;
    public int facialHairStyleIdx { get { return _facialHairStyleIdx; } }
    [SerializeField] private int _facialHairColorIdx;
    public int facialHairColorIdx { get { return _facialHairColorIdx; } }
    [SerializeField] private bool _useHair;
    public bool useHair { get { return _useHair; } }
    [SerializeField] private int _hairStyleIdx;
    public int hairStyleIdx { get { return _hairStyleIdx; } }
    [SerializeField] private int _hairColorIdx;
    public int hairColorIdx { get { return _hairColorIdx; } }
    /// <summary>
    /// Selects the star-driver path; the custom player wrapper reports false here.
    /// </summary>
    [SerializeField] private bool _useDriver;
    public bool useDriver { get { return _useDriver; } }
    [SerializeField] private string _starDriverAssetName;
    public string starDriverAssetName { get { return _starDriverAssetName; } }
    [SerializeField] private int _driverSkinIdx;
    public int driverSkinIdx { get { return _driverSkinIdx; } }
    [SerializeField] private int _driverHeadIdx;
    public int driverHeadIdx { get { return _driverHeadIdx; } }
    /// <summary>
    /// The blendshape index and the float value below are used as a pair.
    /// </summary>
    [SerializeField] private int _blendshapeBodyIdx;
    public int blendshapeBodyIdx { get { return _blendshapeBodyIdx; } }
    [SerializeField] private float _blendshapeBodyVal;
    public float blendshapeBodyVal { get { return _blendshapeBodyVal; } }
    /// <summary>
    /// Authored per asset. A Vector3 field not set in the editor stays at zero, unlike the fixed
    /// Vector3.one of the custom wrapper.
    /// </summary>
    [SerializeField] private Vector3 _scale;
    public Vector3 scale { get { return _scale; } }

    #region ICSVImporter
    public bool ImportFromCSVData(DriverVictoryInfoCSVImportData csv)
    {
        return true;
    }
    #endregion
}
