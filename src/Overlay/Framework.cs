/*
 * Carries overlay messages between input and overlays, and holds the single global Framework that
 * gives access to the overlay library and visual manager. A player index of -1 marks a system
 * message; any other value marks a control message from that player.
 */
namespace Overlay
{
    public class OverlayMessage
    {
        public Message msg;
        public sbyte   player_idx;

        static OverlayMessage MakeSystemMessage(Message m)
        {
            return new OverlayMessage() { msg = m, player_idx = -1 };
        }

        public static OverlayMessage MakeControlMessage(Message m, int player_idx)
        {
            return new OverlayMessage() { msg = m, player_idx = (sbyte)player_idx };
        }

        public static readonly OverlayMessage None       = MakeSystemMessage(Message.None);
        public static readonly OverlayMessage Activate   = MakeSystemMessage(Message.Activate);
        public static readonly OverlayMessage Deactivate = MakeSystemMessage(Message.Deactivate);

        /// <summary>
        /// System messages always pass, every message passes when the focus is -1, and otherwise
        /// only the matching player's messages pass; for example, player 1's input with focus
        /// player 0 is rejected.
        /// </summary>
        static bool is_interesting_to_focus_player(OverlayMessage m, int focus_player_idx)
        {
            bool isSystemMessage  = m.player_idx == -1;
            bool wantAllSystemMsg = focus_player_idx == -1;
            bool isForMe          = m.player_idx == focus_player_idx;
            return wantAllSystemMsg || isSystemMessage || isForMe;
        }

        void init_as_message_none()
        {
            this.msg        = Message.None;
            this.player_idx = -1;
        }

        public bool IsControlMessage()
        {
            return player_idx != -1;
        }

        /// <summary>
        /// Only control messages are cleared in place, so the shared static None, Activate and
        /// Deactivate instances are never altered; callers holding the same object afterwards, such
        /// as OverlayRunner.Tick, can detect the consumption.
        /// </summary>
        public void Consume()
        {
            if(IsControlMessage())
                init_as_message_none();
        }

        public static OverlayMessage FilterForFocusPlayer(OverlayMessage m, int focus_player_idx)
        {
            if (is_interesting_to_focus_player(m, focus_player_idx))
                return m;
            return OverlayMessage.None;
        }
    }

    public class Framework
    {
        static Framework g_global;
        IOverlayLibrary m_overlay_lib;
        IVisualManager  m_visual_mgr;

        public Framework(IOverlayLibrary ol, IVisualManager vm)
        {
            m_overlay_lib = ol;
            m_visual_mgr  = vm;
            // Each construction replaces the global instance; Destroy resets it to null, after
            // which Global returns null.
            g_global      = this;
        }

        public IOverlayLibrary GetOverlayLibrary() { return m_overlay_lib; }
        public IVisualManager  GetVisualManager () { return m_visual_mgr;  }

        public void Destroy()
        {
            g_global = null;
        }

        public static Framework Global()
        {
            return g_global;
        }
    }
}
