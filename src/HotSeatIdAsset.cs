/*
 * An asset type that holds a HotSeatId. HotSeatInfo reads its id from this asset.
 */
using UnityEngine;

public class HotSeatIdAsset : BaseIdAsset<string, HotSeatId>
{
}
