using UnityEngine;
using DORNEMEX.UI.MachUI;
using UnityEngine.SceneManagement;

public class DORNEMEX_LoadScene : MonoBehaviour {
	[SerializeField] private string m_sceneName;
	
	// Update is called once per frame
	void Update () {
		// Update runs only while the component is enabled. The name must match a scene added to
		// the build.
		SceneManager.LoadScene(m_sceneName);
	}
}
