/*
 * Quits the application on any frame in which InputSys reports Escape through Debug_GetKeyHit,
 * checked every Update.
 */
using UnityEngine;
using DORNEMEX;
using UnityEngine.SceneManagement;
using DORNEMEX.NG;

public class QuitListener : MonoBehaviour
{
    public QuitListener()
    {
    }

    void Update()
    {
        if ( InputSys.Global().Debug_GetKeyHit(KeyCode.Escape) )
        {
            Application.Quit();
        }
    }
}
