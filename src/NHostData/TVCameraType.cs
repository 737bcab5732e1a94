/*
 * Camera behaviours: fixed, pan, zoom and closeup, valued 0 to 3.
 */
namespace NHostData
{
    public enum TVCameraType
    { 
        TV_FIXED,      
        TV_PAN,        
		TV_ZOOM,       
		TV_CLOSEUP
    }
}
