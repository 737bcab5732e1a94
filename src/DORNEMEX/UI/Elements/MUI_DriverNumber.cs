/*
 * Shows a persona's car number image, looked up through PersonaAssetWarehouse each time SetPersona
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MUI_DriverNumber : AValuelessElement
    {
        [HideInInspector]
        public UnityEngine.UI.Image numberImage;

        public void SetPersona(IPersona p)
        {
			numberImage.sprite = PersonaAssetWarehouse.GetCarNumberImage(p);
        }
    }

}
