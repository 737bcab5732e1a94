/*
 * Drains a network game model's queued errors one at a time. Each error that is not Invisible is
 * shown in a blocking error popup, titled by its error type. After the queue is empty, the model
 * is told the dialog was shown. The caller's callback sees each peeked error before its popup, so
 * it can react to bounce errors. If any peeked error asked for a bounce, the application returns
 * to the title screen only at the very end.
 */
using System;
using System.Collections;

using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;

namespace DORNEMEX.UI.Screens
{
    public static class MultiplayerErrorHelper
    {
        public static string GetDialogTitle(INetError e)
        {
            switch (e.Type())
            {
                case NetErrorType.SomeKindOfError:
                    return "MULTIPLAYER ERROR";
                case NetErrorType.UserGotBootedFromGameSession:
                    return "BOOT NOTIFICATION";
                case NetErrorType.Invisible:
                    return "ERROR";
                default:
                    return "ERROR";
            }
        }

        /// <summary>
        /// Runs as a coroutine. A null model ends it at once, without notifying the model or
        /// changing screens.
        /// </summary>
        public static IEnumerator ReportErrors(INetGameModel ngm, Action<INetError> notify_f)
        {
            if (ngm == null)
            {
                yield break;
            }

            bool go_back_to_title = false;
            while (true)
            {
                INetError error = ngm.PeekError();
                if (error == null)
                {
                    break;
                }
                if (notify_f != null)
                {
                    notify_f(error);
                }

                if (error.UserShouldGetBouncedToMainMenu())
                {
                    go_back_to_title = true;
                }

                if (error.Type() != NetErrorType.Invisible)
                {
                    string title = GetDialogTitle(error);
                    string body = error.Message();

                    MachPopupHandler error_pop = new MachPopupHandler(HandlerAction.HA_ERROR, title, body, true);
                    yield return MachUIWindowManager.DoScreen(error_pop);
                }

                // The error is consumed only after its popup closes, so the next PeekError sees
                // the following queued error.
                ngm.ConsumeError();
            }

            // Be sure to fully clear out the game model's error stack.
            while (ngm.HasError())
            {
                ngm.ConsumeError();
            }

            ngm.NotifyErrorDialogHasBeenShown();

            // The title-screen return waits until the whole queue is handled, so errors queued
            // after a bounce error still get their popups first.
            if (go_back_to_title)
            {
                ApplicationState.ReturnToScreen(ApplicationState.ScreenState.TITLE);
            }
        }
    }
}
