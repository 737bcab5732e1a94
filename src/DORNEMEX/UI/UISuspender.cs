using DORNEMEX.Types;

namespace DORNEMEX.UI
{

    /// <summary>
    /// Use this class to control the pausing and restarting of the GUI update.
    /// </summary>
    public class UISuspender : Singleton<UISuspender>
   {
      private bool m_is_paused;

      /// <summary>
      /// Reading this creates the singleton on first use, if the singleton base works that way; the
      /// pause state is only this flag.
      /// </summary>
      static public bool IsPaused()
      {
         return Instance.m_is_paused;
      }

      static public void SetPaused( bool on )
      {
         Instance.m_is_paused = on;
      }
   }
}
