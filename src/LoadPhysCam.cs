/*
 * Instantiates the race camera package, optionally parents it and sets single view mode; the
 * instance method parents it under this object.
 */
using UnityEngine;

using RaceCameras;

public class LoadPhysCam : MonoBehaviour
{
    public static void DoLoadPhysCam(Transform parent) {
        var go = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().InstantiateRaceCameraPackage();
        if (parent != null) {
            go.transform.SetParent(parent);
        }
        go.SetMode(VIEW_MODE.SINGLE);
    }
    
    
    public void LoadPhysCamToScene() {
        DoLoadPhysCam(transform);
    }
}
