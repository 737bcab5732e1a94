/*
 * A Unity asset that stores an array of DeltaData records.
 */
using UnityEngine;

namespace DORNEMEX.CarManager {
[System.Serializable]
public class CarBlendDelta : ScriptableObject {
    [SerializeField]
    public DeltaData[] deltas;
}
}
