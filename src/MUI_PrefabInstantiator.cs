#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;



//This script is meant to instantiate an object in the game that you're editing. You can only
//instantiate one object per script right now.
[ExecuteInEditMode]
public class MUI_PrefabInstantiator : MonoBehaviour {

    public GameObject itemToInstantiate = null;

    GameObject instantiatedObj;
    

	// Use this for initialization
    void Awake()
    {
        UpdateData();
    }

    
    // Update is called once per frame
    void Update()
    {
    }


#region Update Methods

    //Instantiate the object the first time. 
    void UpdateData()
    {
        HideFlags objHideFlags = HideFlags.DontSaveInEditor | HideFlags.DontSaveInBuild;
        bool showObject = false;



#if !RELEASE                        
        showObject = true;
        
#else        
        showObject = false;
#endif //!RELEASE
            




        

        if (showObject && itemToInstantiate != null && instantiatedObj == null)
        {
            instantiatedObj = GameObject.Instantiate(itemToInstantiate, transform.position, transform.rotation);             
            instantiatedObj.transform.SetParent(transform);
            instantiatedObj.transform.localScale = Vector3.one;
            //for some reason I'm not able to change this during edit mode.
            instantiatedObj.hideFlags = objHideFlags;
        }

    }
#endregion Update Methods

    //I need this method so that the parent object can control what to do with this within the editor.
    public GameObject GetInstObj()
    {        
        return instantiatedObj;
    }
}
