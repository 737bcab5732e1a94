/*
 * Shows one sprite from a serialized list in an Image, chosen by index; SetImageList replaces the
 * list, and an index outside it throws.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX
{
    namespace UI
    {
        namespace Elements
        {
            public class MUI_ImageListDisplay : AValuelessElement
            {
        
                [SerializeField] Image    m_image;
                [SerializeField] Sprite[] m_image_list;


                public void SetDisplayImage(int display_image_idx)
                {
                    m_image.sprite = m_image_list[display_image_idx];
                }
				
                public void SetImageList (Sprite[] image_list)
                {
                    m_image_list = image_list;
                }

            }
        }
    }
}
