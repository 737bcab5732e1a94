/*
 * Mirrors the physics library's pause state in one flag and passes each change on to registered
 * listeners. Pause, Unpause and TogglePaused only send a request to PhysDLL. The flag and the
 * listeners change only when UpdatePauseStatus reads the library's status and finds it differs.
 * The most recently constructed instance becomes the global one.
 */
using System.Collections.Generic;

public class DORNEMEXPauseController {
   private static DORNEMEXPauseController g_global = null;
   private System.Collections.Generic.List<IPauseListener> m_status_listeners;
   private bool m_is_paused;
   public DORNEMEXPauseController () {
      m_status_listeners = new List<IPauseListener>(256);
      m_is_paused = false;
      // Each new instance replaces whatever global was set before.
      g_global = this;
   }
   private void request_pause (bool b) {
      if (b)
         PhysDLL.PhysicsPause ();
      else
         PhysDLL.PhysicsUnpause ();
   }
   private void actually_set_pause (bool b) {
      // An unchanged status returns early, so listeners hear only real changes: two updates that
      // both read true notify once.
      if (b == m_is_paused)
         return;
      m_is_paused = b;
      for (int i = 0; i < m_status_listeners.Count; i++)
         m_status_listeners[i].NotifyPauseStatus (b);
      m_is_paused = b;                     // push after to verify that things really are updated
   }
   /****************************************************
    *  Initialization and Destruction
    ****************************************************/
   public void Destroy() {
      // Clears the global only from the instance that still holds it.
      if (g_global == this)
         g_global = null;
   }
   /****************************************************
    *  g_global access (Singleton construct)
    ****************************************************/
   public static DORNEMEXPauseController GetGlobal () {
      DORNEMEXDebug.Assert (g_global != null);          // verification:  it's there when things get here...
      return g_global;
   }
   public static DORNEMEXPauseController TryGlobal () {
      return g_global;
   }
   /****************************************************
    *  Pause Control behaviors
    ****************************************************/
   public bool IsPaused () {
      return m_is_paused;
   }
   public void Pause () {
      request_pause (true);
   }
   public void Unpause () {
      request_pause (false);
   }
   public void TogglePaused () {
      // This uses the cached flag, so two toggles before an UpdatePauseStatus both request the
      // same state.
      request_pause (m_is_paused == false);
   }
   public void Register (IPauseListener p) {
      m_status_listeners.Add (p);
   }
   public void Unregister (IPauseListener p) {
      // Removes only the first match, so a listener registered twice is still notified once.
      m_status_listeners.Remove (p);
   }
   public void UpdatePauseStatus () {
      actually_set_pause (PhysDLL._PhysicsIsPaused());
   }
}
