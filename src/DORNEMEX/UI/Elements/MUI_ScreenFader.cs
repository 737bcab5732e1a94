/*
 * Fades a full-screen Image to opaque and back through a stack of named requests, the same way the
 * darkener does. UI input is switched off when a fade-in starts and back on only when a fade-out
 * completes. It also listens to two static ApplicationState events. When returning to a screen it
 * drops every request, hides the image, restores UI input and ignores pushes and pops until the
 * screen-returned event turns it back on. PushFaderAndWait lets a coroutine wait until the image
 * is fully opaque.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;



namespace DORNEMEX.UI.Elements
{
    [RequireComponent( typeof( Image ) )]
    public class MUI_ScreenFader : AValuelessElement
    {
        [HideInInspector]
        [SerializeField]
        Image m_image;

        /// <summary>
        /// Names may repeat; each entry needs its own pop.
        /// </summary>
        List<string> faderList = new List<string>();

        /// <summary>
        /// Target alpha of a fade-in; IsFadedIn compares against it.
        /// </summary>
        float m_max = 1;

        Coroutine m_fade;

        public float m_time = 1.0f;
        Color m_color;

        /// <summary>
        /// False from a returning-to-screen event until the screen-returned event, and PushFader
        /// and PopFader do nothing while it is false.
        /// </summary>
        bool m_enabled = true;

        protected override void Element_Awake()
        {
            m_image = gameObject.GetComponent<Image>();
            // Keeps the image's authored RGB but starts it invisible.
            m_color = m_image.color;
            m_color.a = 0f;
            m_image.color = m_color;

            // These are static events, so they outlive this object; clear_and_stop_fader removes
            // both handlers once the object is destroyed.
            ApplicationState.e_returing_to_screen += clear_and_stop_fader;
            ApplicationState.e_screen_returned_to += start_fader;
        }

        IEnumerator fade_in()
        {
            // Input stays off until fade_out runs to its end or clear_and_stop_fader restores it.
            InputSys.Global().SetUIEnabled(false);

            float startAlpha = m_image.color.a, tempTime = 0.0f, temp_max = m_max;

            m_image.enabled = true;

            Color myColor = m_image.color;

            myColor.a = m_max;

            while (tempTime < 1.0f)
            {
                if (!Mathf.Approximately(m_time, 0.0f))
                {
                    tempTime += Time.deltaTime / m_time;
                }
                else
                {
                    tempTime = 1.0f; ///not sure how best to handle lerping over zero time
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
                if (!Mathf.Approximately(m_time, 0.0f ))
                {
                    tempTime += Time.deltaTime / m_time;
                }
                else
                {
                    tempTime = 1.0f; ///not sure how best to handle lerping over zero time
                }

                myColor.a = Mathf.Lerp(startAlpha, 0.0f, tempTime);
                m_image.color = myColor;                

                yield return null;
            }

            m_image.enabled = false;
            // If a new push stops this coroutine before this point, input stays off until a later
            // fade-out completes.
            InputSys.Global().SetUIEnabled(true);

        }

        void clear_and_stop_fader()
        {
            // Unity makes a destroyed component compare equal to null, so a handler still
            // subscribed after destruction unsubscribes both events and returns without touching
            // the image.
            if (this == null)
            {
                ApplicationState.e_returing_to_screen -= clear_and_stop_fader;
                ApplicationState.e_screen_returned_to -= start_fader;
                return;
            }

            if (m_fade != null)
            {
                StopCoroutine(m_fade);
                m_fade = null;
            }

            faderList.Clear();
            m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, 0);
            m_image.enabled = false;

            // Restores input in case a fade was stopped while it was off.
            if (!InputSys.Global().IsUIEnabled())
            {
                InputSys.Global().SetUIEnabled(true);
            }

            m_enabled = false;
        }

        void start_fader()
        {
            m_enabled = true;
        }

        public bool IsFadedIn()
        {
            // With m_max 1 this is true only at full opacity, which fade_in reaches exactly
            // because Lerp with t of 1 or more returns the end value.
            if (m_image.color.a >= m_max)
                return true;
            else
                return false;
        }

        public bool IsFadedOut()
        {
            if (m_image.color.a <= 0)
                return true;
            else
                return false;
        }

        public void PushFader( string name )
        {
            if (m_enabled == false)
            {
                return;
            }

            // Only the push that takes the stack from empty starts a fade-in.
            if( faderList.Count == 0 )
            {
                if( m_fade != null ) StopCoroutine( m_fade );
                m_fade = StartCoroutine( fade_in() );                
            }

            faderList.Add( name );
        }

        public void PopFader( string name )
        {
            if (m_enabled == false)
            {
                return;
            }

            // Unknown names are ignored.
            if ( faderList.Contains( name ) == true )
            {                
                faderList.Remove( name );

                if( faderList.Count < 1 )
                {                    
                    if( m_fade != null ) StopCoroutine( m_fade );
                    m_fade = StartCoroutine( fade_out() );
                }
            }
        }                

        public IEnumerator PushFaderAndWait( string name )
        {
            PushFader( name );
            // Yields every frame until the alpha reaches m_max.
            while( IsFadedIn() == false )
            {
                yield return null;
            }
        }
    }
}
