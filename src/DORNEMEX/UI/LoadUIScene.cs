/*
 * Waits for AppManager to finish initialising and may reset the screen resolution. After that,
 * each frame it checks whether the intro movie is done and the UI is initialised, and once both
 * are true it loads the configured scene in single mode, replacing every loaded scene.
 */
using UnityEngine;
using System.Collections;

using DORNEMEX.Globals;

namespace DORNEMEX.UI {
    public class LoadUIScene : MonoBehaviour
    {
        [SerializeField]
        private string m_sceneName;
        [SerializeField]
        private PlayIntroMovie m_movie_play;
        [SerializeField]
        private UIInit m_uiinit;

        private IEnumerator Start()
        {
            while(!AppManager.IsInited()) {
                yield return null;
            }
            if(PlatformProxy.platformFeatures
                .GetCommandLineParams().ShouldResetGraphics()) {
                    // When the command line asks for a graphics reset, the last entry of
                    // Screen.resolutions is applied in full screen.
                    Resolution[] resolutions = Screen.resolutions;
                    int res_index = resolutions.Length - 1;
                    Screen.SetResolution(resolutions[res_index].width,
                        resolutions[res_index].height, true);
            }
        }

        void Update() {
            if( m_movie_play.IsMovieDone() && m_uiinit.IsInited() )
                UnityEngine.SceneManagement.SceneManager.LoadScene(
                    m_sceneName,
                    UnityEngine.SceneManagement.LoadSceneMode.Single
                );
        }
    } // end class LoadUIScene
} // end namespace DORNEMEX.UI
