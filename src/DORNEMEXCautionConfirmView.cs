/*
 * Holds the caution dialog's title and message texts, back button and root, and only writes what
 * DORNEMEXCautionConfirmPresenter passes in.
 */
using UnityEngine;
using UnityEngine.UI;

public class DORNEMEXCautionConfirmView : MonoBehaviour
{
    [SerializeField] private GameObject m_root;
    [SerializeField] private Text m_title_text;
    [SerializeField] private Text m_msg_text;
    [SerializeField] private GameObject m_back_button;

    public void SetTitle(string title_str)
    {
        m_title_text.text = title_str;
    }

    public void SetMsg(string msg_str)
    {
        m_msg_text.text = msg_str;
    }

    public void DisableBackButton ()
    {
        // Checks activeSelf first so SetActive is called only when the state actually changes;
        // EnableBackButton does the same in reverse.
        if ( m_back_button.activeSelf )
        {
            m_back_button.SetActive( false );
        }
    }

    public void EnableBackButton ()
    {
        if ( !m_back_button.activeSelf )
        {
            m_back_button.SetActive( true );
        }
    }

    public GameObject GetRoot()
    {
        return m_root;
    }
}
