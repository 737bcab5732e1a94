/*
 * Holds the global screen and error state and coordinates a screen return: ReturnToScreen records
 * a target screen and blacks out the display, and the later EnterScreen call for that same target
 * clears the record, lifts the black screen and raises e_screen_returned_to. All access goes
 * through static methods that read and write the fields of the singleton Instance.
 */
using DORNEMEX.Types;
using DORNEMEX.Globals;
using UnityEngine;
using System;
public class ApplicationState : Singleton<ApplicationState>
{
    public enum ScreenState
    {
        NONE,
        TITLE,
        MAIN_MENU,
        BEYOND_MAIN_MENU,
        INVALID,
    }

    public enum ErrorState
    {
        NONE,
        NETWORK,
        NO_USER,
        SAVE_VERSION_MISMATCH,
    }

    private ErrorState m_error_state;
    private ScreenState m_screen;

    private ScreenState m_return_screen;

    /// <summary>
    /// These events are static, so subscribers stay attached whichever instance is current; each is
    /// raised only when it has at least one subscriber.
    /// </summary>
    public static event Action e_returing_to_screen;
    public static event Action e_screen_returned_to;

    public static void ReturnToScreen( ScreenState screen ) 
    {
        ApplicationState.Instance.m_return_screen = screen ;

        PlatformCriticalMessage.EnableBlackScreen();
        if( e_returing_to_screen != null )
        {
            e_returing_to_screen();
        }
    }

    public static bool ShouldReturnToScreen()
    {
        return ApplicationState.Instance.m_return_screen != ScreenState.NONE ;
    }

    public static ScreenState GetScreenToReturnTo()
    {
        return ApplicationState.Instance.m_return_screen;
    }

    public static void EnterScreen(ScreenState screen)
    {
        ApplicationState.Instance.m_screen = screen;
        // Only entering the recorded target ends the return; with no return pending the target is
        // NONE, so EnterScreen(NONE) also takes this branch.
        if( screen == ApplicationState.Instance.m_return_screen )
        {
            ApplicationState.Instance.m_return_screen = ScreenState.NONE;
            PlatformCriticalMessage.DisableBlackScreen();
            if( e_screen_returned_to != null ) 
            {
                e_screen_returned_to();
            }
        }
        
    }

    public static ScreenState GetScreenState()
    {
        return ApplicationState.Instance.m_screen;
    }

    public static void SetErrorState( ErrorState state ) 
    {
        ApplicationState.Instance.m_error_state = state ;
    }

    public static ErrorState GetErrorState()
    {
        return ApplicationState.Instance.m_error_state;
    }

    public static void ClearErrorState() 
    {
        ApplicationState.Instance.m_error_state = ErrorState.NONE ;
    }
}
