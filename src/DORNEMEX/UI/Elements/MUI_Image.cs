/*
 * Displays a sprite through an Image on this object or a child, and resizes this object's
 * RectTransform to the sprite's native size. OnValidate keeps that Image matched to SourceImage in
 * the editor; SetImage and SetImageAndColor do the same at runtime, finding the Image lazily and
 * switching it on first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    public class MUI_Image : AValuelessElement
    {
       
        public Sprite SourceImage;		//The image we will actually use.

        [SerializeField] [HideInInspector] Image m_image;

        protected override void OnValidate()
        {
            base.OnValidate();
            if (m_image == null)
            {
                // GetComponentInChildren also checks this GameObject itself.
                m_image = GetComponentInChildren<Image>();
            }
            if (m_image != null && m_image.sprite != SourceImage)
            {
                m_image.sprite = SourceImage;
            }
            scale_image();
        }

        private void scale_image()
        {
            if (m_image != null && m_image.sprite != null)
            {
                m_image.SetNativeSize();
                // Copies the native size up so this object's rect matches the Image; skipped while
                // no sprite is set, which keeps the current size.
                gameObject.GetComponent<RectTransform>().sizeDelta = m_image.rectTransform.sizeDelta;
            }
        }

        public void SetImage(Sprite image)
        {
            if (m_image == null)
            {
                m_image = GetComponentInChildren<Image>();
            }
            TurnOnImage();
            m_image.sprite = image;
            scale_image();
        }

        public void SetImageAndColor(Sprite image, Color baseColor)
        {
            if (m_image == null)
            {
                m_image = GetComponentInChildren<Image>();
            }
            TurnOnImage();
            m_image.sprite = image;
            m_image.color = baseColor;
            scale_image();
        }

        public void TurnOffImage()
        {
            // Assumes m_image was already found by OnValidate or a SetImage call.
            m_image.enabled = false;
        }

        public void TurnOnImage()
        {
            m_image.enabled = true;
        }
    }
}
