/*
 * Screen handler lifecycle. Init binds an IMachScreen. TransitionOn, Update and TransitionOff are
 * IEnumerator steps. Input arrives through NotifyInput, and flags cover blocking, interruption and
 * readiness for destruction.
 */
using System.Collections;

namespace DORNEMEX.UI.MachUI
{
    public interface IMachScreenHandler
    {
        void HandleFastTrackExit();
        string GetScreenName();
        void Init( IMachScreen screen );
        IEnumerator TransitionOn();
        IEnumerator Update();
        IEnumerator TransitionOff();
        bool NotifyInput( MachUIInputState input_state);
        bool IsReadyForDestruction();
        bool ShouldBlockOnTransitionOff();
        bool TransOffWaitsForNextScreen();
        bool IsInterruptible();
        void SetInterruptible( bool interruptible );
        IMachScreen GetScreen();
    }
}
