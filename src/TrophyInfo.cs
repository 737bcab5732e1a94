/*
 * Defines a trophy as a Unity asset with an id, a display name, a size, a flag to hide its stand
 * and a sprite. All values are set in the inspector and exposed read-only.
 */
using UnityEngine;
using System;
using DORNEMEX;
using DORNEMEX.TrophyData;

[Serializable]
public class TrophyInfo : ScriptableObject, ITrophyInfo, IIdResourceType<TrophyId>
{
    [SerializeField]
    TrophyId _id;

    [SerializeField]
    string _trophyName;

    [SerializeField]
    TrophySize _size;

    [SerializeField]
    bool _hideStand;

    [SerializeField]
    Sprite _trophySprite;

    public TrophyId id { get { return _id; } }
    public string trophyName { get { return _trophyName; } }
    public TrophySize size { get { return _size; } }
    public bool hideStand { get { return _hideStand; } }
    public Sprite trophySprite { get { return _trophySprite; } }
}
