using System.Collections;
using System.Collections.Generic;
using ProtoBuf;

namespace DORNEMEX.GameState
{
    // not IEnumerable b/c may not have all of the info... really just in time
    // of request...
    public interface INetGameBrowser
    {
        /// <summary>
        /// Holds only the current page from the last refresh.
        /// </summary>
        IList<INetLobby> GetList(); 

        // page ++/--/get
        void IncrementPage();
        void DecrementPage();
        int GetPage();
        /// <summary>
        /// Check this before IncrementPage to stay inside the result set.
        /// </summary>
        bool HasMorePages();

        /// <summary>
        /// Call after changing page to fetch the new page's lobbies.
        /// </summary>
        IEnumerator RefreshList();
        /// <summary>
        /// Same as RefreshList, leaving out sim sessions.
        /// </summary>
        IEnumerator RefreshListWithNoSimSessions();
    }
} // End namespace DORNEMEX.GameState
