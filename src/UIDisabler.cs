/*
 * Exposes a public method that disables the UISceneWrangler singleton's scene.
 */
using UnityEngine;

using DORNEMEX.Types;
using DORNEMEX.UI;

public class UIDisabler : MonoBehaviour
{
    public void DisableUI() {
        MonoLazySingleton<UISceneWrangler>.Instance.DisableScene();
    }
}
