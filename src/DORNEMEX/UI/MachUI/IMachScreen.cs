/*
 * A screen driven by string action names. Immediate actions run at once, DoAction returns
 * IEnumerator steps, and GetValue returns a typed result, each with an optional typed argument.
 * The screen also reports popup, silent and animation-skip flags.
 */
using System.Collections;
using UnityEngine;

namespace DORNEMEX.UI.MachUI
{
    public interface IMachScreen
    {
        void Init();
        void DoImmediateAction( string action );
        void DoImmediateAction<T>( string action, T t );
        IEnumerator DoAction( string action );
        IEnumerator DoAction<T>(string action, T t);
        TResult GetValue<TResult>(string return_action);
        TResult GetValue<T, TResult>(string return_action, T t);
        bool SkipAnimation();
        void SetSkipTransitionOff( bool skip_transition_off = true );
        GameObject GetGameObject();
        bool IsPopup();
        bool IsSilent();
    }

}
