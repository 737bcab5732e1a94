/*
 * Dims the screen through one Image and a stack of named requests. The first push starts a fade
 * from the current alpha up to the alpha the image had in the scene; Element_Awake reads that
 * alpha and then sets it to zero. Removing the last name starts a fade to zero that disables the
 * image when it finishes. Only one fade coroutine is kept: each new fade stops the previous one
 * and starts from whatever alpha it had reached, so a pop during a fade-in reverses smoothly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;


namespace DORNEMEX.UI.Elements
{
    public class MUI_ScreenDarkener : AValuelessElement
    {
        /// <summary>
        /// The scene-authored alpha, read at awake; every fade-in targets it.
        /// </summary>
        float m_max;

        [SerializeField]
        Image m_image;

        /// <summary>
        /// Names may repeat: each push adds one entry and each pop removes one, so two pushes under
        /// one name need two pops before the fade-out starts.
        /// </summary>
        List<string> darkenerList = new List<string>();

        Coroutine m_fade;

        /// <summary>
        /// Seconds for one full fade; a value approximately zero makes a fade finish in its first
        /// frame.
        /// </summary>
        public float m_time = 1.0f;

        #region Overrides

        protected override void Element_Awake()
        {            
            m_max = m_image.color.a;
            Color c = m_image.color;
            c.a = 0.0f;
            m_image.color = c;
        }

        #endregion        

        IEnumerator fade_in(bool instantOn)
        {
            float startAlpha = m_image.color.a, tempTime = 0.0f, temp_max = m_max;

            m_image.enabled = true;

            Color myColor = m_image.color;

            // With instantOn the alpha is set at once and tempTime is set to 1, so the loop below
            // never runs.
            if (instantOn == true)
            {
                myColor.a = m_max;
                tempTime = 1.0f;
                m_image.color = myColor;
            }
            else
            {                
                myColor.a = m_max;
            }

            while (tempTime < 1.0f)
            {
                if (!Mathf.Approximately(m_time, 0.0f))
                {
                    // With m_time 0.5 at 60 frames per second each frame adds about 0.033, so the
                    // fade takes about 30 frames; Mathf.Lerp clamps t above 1 to the end value.
                    tempTime += Time.deltaTime / m_time;
                }
                else
                {
                    tempTime = 1.0f;
                }

                myColor.a = Mathf.Lerp(startAlpha, temp_max, tempTime);
                m_image.color = myColor;

                yield return null;
            }
        }

        IEnumerator fade_out()
        {
            float startAlpha = m_image.color.a, tempTime = 0.0f;
            Color myColor = m_image.color;
            while (tempTime < 1.0f)
            {
                if (!Mathf.Approximately(m_time, 0.0f))
                {
                    tempTime += Time.deltaTime / m_time;
                }
                else
                {
                    tempTime = 1.0f;
                }
                myColor.a = Mathf.Lerp(startAlpha, 0.0f, tempTime);
                m_image.color = myColor;                

                yield return null;
            }
            // Reached only when the fade completes; if a push stops this coroutine first, the
            // image stays enabled.
            m_image.enabled = false;
        }

        public void PushDarkener( string name, bool instantOn = false )
        {
            // Only the push that takes the stack from empty starts a fade; later pushes just add
            // their name.
            if( darkenerList.Count == 0 )
            {               
                if( m_fade != null ) StopCoroutine( m_fade );
                m_fade = StartCoroutine( fade_in(instantOn) );
            }

            darkenerList.Add( name );            
        }

        public void PopDarkener( string name )
        {
            // An unknown name is ignored and does not trigger a fade-out.
            if( darkenerList.Contains( name ) )
            {
                darkenerList.Remove( name );

                if( darkenerList.Count < 1 )
                {                    
                    if( m_fade != null ) StopCoroutine( m_fade );
                    m_fade = StartCoroutine( fade_out() );
                }
            }
        }

        
        /// <summary>
        /// Returns the live alpha, which can be a value between fades.
        /// </summary>
        public float CurrentDarkenedValue()
        {
            return m_image.color.a;
        }


        public int CurrentStackCount()
        {
            return darkenerList.Count;
        }

        public bool HasCallInList(string name)
        {
            return darkenerList.Contains(name);
        }
    }
}
