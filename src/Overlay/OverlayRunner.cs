/*
 * Turns each player's button presses into overlay messages on each Tick and feeds them to the
 * current overlay, keeping whatever overlay each Update returns. The mappings are checked in the
 * order the constructor builds them. When no mapped button fires for any player, a single None
 * message is sent so overlays can still advance.
 */
using System;
using System.Collections.Generic;

namespace Overlay
{
    class OverlayRunner
    {
        /// <summary>
        /// Pairs a test on a player's controls with the message sent when that test passes.
        /// </summary>
        private class InputMap
        {
            public Func<DORNEMEX.Input.IPlayerControls, bool> test_func;
            public Message                               key;

            public InputMap(Func<DORNEMEX.Input.IPlayerControls, bool> f, Message k)
            {
                test_func = f;
                key = k;
            }
        }

        List<InputMap> m_input;
        IOverlay       m_cur;
        int            m_num_players;

        public OverlayRunner(int num_players)
        {
            m_num_players = num_players;
            m_cur = null;
            m_input = new List<InputMap>(32);
            // The order of these entries sets message order within a tick and decides which
            // message get_msg_for_player reports when several buttons are hit at once; for
            // example, UI_ACCEPT and PAUSE together give PrimarySelect.
            m_input.Add(make_button_map(Message.PrimarySelect, DORNEMEX.Input.GameDigitalControlType.UI_ACCEPT));
            m_input.Add(make_button_map(Message.SecondarySelect, DORNEMEX.Input.GameDigitalControlType.UI_ALT_1));
            m_input.Add(make_button_map(Message.TertiarySelect, DORNEMEX.Input.GameDigitalControlType.UI_ALT_2));
            m_input.Add(make_button_map(Message.Cancel, DORNEMEX.Input.GameDigitalControlType.UI_CANCEL));
            m_input.Add(make_button_map(Message.Start, DORNEMEX.Input.GameDigitalControlType.PAUSE));
            m_input.Add(make_button_map(Message.Back, DORNEMEX.Input.GameDigitalControlType.UI_SELECT));
            m_input.Add(make_button_map(Message.LeftShoulder, DORNEMEX.Input.GameDigitalControlType.UI_PREV_PAGE));
            m_input.Add(make_button_map(Message.RightShoulder, DORNEMEX.Input.GameDigitalControlType.UI_NEXT_PAGE));
            m_input.Add(make_button_map(Message.Up, DORNEMEX.Input.GameDigitalControlType.UI_DIGITAL_UP));
            m_input.Add(make_button_map(Message.Down, DORNEMEX.Input.GameDigitalControlType.UI_DIGITAL_DOWN));
            m_input.Add(make_button_map(Message.Left, DORNEMEX.Input.GameDigitalControlType.UI_DIGITAL_LEFT));
            m_input.Add(make_button_map(Message.Right, DORNEMEX.Input.GameDigitalControlType.UI_DIGITAL_RIGHT));
            m_input.Add(make_button_map(Message.AnalogUp, DORNEMEX.Input.GameDigitalControlType.UI_ANALOG_UP));
            m_input.Add(make_button_map(Message.AnalogDown, DORNEMEX.Input.GameDigitalControlType.UI_ANALOG_DOWN));
            m_input.Add(make_button_map(Message.AnalogLeft, DORNEMEX.Input.GameDigitalControlType.UI_ANALOG_LEFT));
            m_input.Add(make_button_map(Message.AnalogRight, DORNEMEX.Input.GameDigitalControlType.UI_ANALOG_RIGHT));
            m_input.Add(make_button_map(Message.RaceInfo, DORNEMEX.Input.GameDigitalControlType.RACE_INFO));
            m_input.Add(make_button_map(Message.CarInfo, DORNEMEX.Input.GameDigitalControlType.CAR_INFO));
            m_input.Add(make_button_map(Message.ChangeView, DORNEMEX.Input.GameDigitalControlType.CHANGE_VIEW));
            m_input.Add(make_button_map(Message.ToggleMirror, DORNEMEX.Input.GameDigitalControlType.TOGGLE_MIRROR));
        }

        static Func<DORNEMEX.Input.IPlayerControls, bool> is_button_hit(DORNEMEX.Input.GameDigitalControlType c)
        {
            // The closure captures the control type, so each map entry tests its own button.
            return (DORNEMEX.Input.IPlayerControls pc) => { return pc.ButtonHit(c); };
        }

        static InputMap make_button_map(Message k, DORNEMEX.Input.GameDigitalControlType jb)
        {
            return new InputMap(is_button_hit(jb), k);
        }

        /// <summary>
        /// Returns the first mapping hit for that player, or None if no mapped button is hit.
        /// </summary>
        Message get_msg_for_player(int player_idx)
        {
            DORNEMEX.Input.IPlayerControls pc = DORNEMEX.InputSys.Global().GetPlayerControls(player_idx);
            for (int i = 0; i < m_input.Count; i++)
            {
                InputMap im = m_input[i];
                if(im.test_func(pc))
                {
                    return im.key;
                }
            }

            return Message.None;
        }


        /// <summary>
        /// Must be called before the first Tick, which calls Update on the current overlay.
        /// </summary>
        public void SetOverlay(IOverlay o)
        {
            m_cur = o;
        }

        public void Tick()
        {
            bool receiled_input = false;
            // Players are scanned in index order, so when two players hit buttons in the same
            // tick, player 0's messages are handled first and may switch the overlay that player
            // 1's input reaches.
            for(int j = 0; j < m_num_players; j++)
            {
                DORNEMEX.Input.IPlayerControls pc = DORNEMEX.InputSys.Global().GetPlayerControls(j);
                for (int i = 0; i < m_input.Count; i++)
                {
                    InputMap im = m_input[i];
                    if (im.test_func(pc))
                    {
                        OverlayMessage m = OverlayMessage.MakeControlMessage(im.key, j);
                        m_cur = m_cur.Update(m);
                        receiled_input = true;
                        // A consumed message means the overlay switched, so this player's
                        // remaining buttons are skipped for the tick; hits that are not consumed
                        // keep going through the list.
                        if (!m.IsControlMessage())
                            break;
                    }
                }
            }
            // Without this, overlays such as fades would only advance on ticks with input.
            if (!receiled_input)
                m_cur = m_cur.Update(OverlayMessage.None);
        }
    }
}
