/*
 * Sets the app run mode in Awake. Then each frame it checks AppManager, and once it reports
 * initialised, loads the configured start scene in single mode.
 */
using UnityEngine;

using DORNEMEX.Globals;

public class LoadAfterAppManagerInits : MonoBehaviour
{
    [SerializeField]
    private string m_startUiScene;

    void Awake() {
        AppManager.SetAppRunMode(AppManager.AppRunModeType.GAME_PROJECT);
    }

    void Update() {
        if(AppManager.IsInited())
            UnityEngine.SceneManagement.SceneManager.LoadScene(
                m_startUiScene,
                UnityEngine.SceneManagement.LoadSceneMode.Single
            );
    }
}
