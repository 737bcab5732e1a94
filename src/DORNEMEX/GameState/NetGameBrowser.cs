/*
 * Fetches up to 200 sessions from the bridge, keeps the valid ones that pass a filter as lobbies,
 * and serves them ten per page. The refresh coroutine must run to completion before the list
 * changes, because it first yields the browse operation. A null browse result leaves both the list
 * and the current page untouched. The page index is shared by the paging calls, which keep it
 * between zero and the last page, and a successful refresh resets it to zero.
 */
using System.Collections.Generic;
using DORNEMEX.NG;
using System;
using System.Collections;

namespace DORNEMEX.GameState {

internal class NetGameBrowser : INetGameBrowser {
    public NetGameBrowser(INetBridge nb) {
        m_ng = nb;
        m_lobbies = new List<NetLobby>();
    }

    private int page_count() {
        if (m_lobbies.Count == 0)
            return 1;

        // Rounds up without floating point: 10 lobbies gives 1 + 9 / 10 = 1 page and 11 gives 1 +
        // 10 / 10 = 2. An empty list still counts as one page, so page zero is always in range.
        return 1 + (m_lobbies.Count - 1) / RESULTS_PER_PAGE;
    }

    private bool has_more_pages() {
        return (m_cur_page + 1 < page_count());
    }

    private static List<NetLobby>
    filter_session_list_into_lobby_list(IList<NetGameSessionInfo> sessions, Predicate<NetLobby> filter) {
        List<NetLobby> l = new List<NetLobby>(sessions.Count);

        // An invalid session is skipped before a lobby is built from it, so the filter never sees
        // it.
        for (int i = 0; i < sessions.Count; ++i) {
            if (!sessions[i].valid)
                continue;

            NetLobby nl = new NetLobby(sessions[i]);
            if (filter == null || filter(nl))
                l.Add(nl);
        }
        return l;
    }
    
    // coroutine
    IEnumerator refresh_filtered_list(Predicate<NetLobby> filter) {
        INetBridgeOp<NetGameBrowseResult> op = m_ng.Browse(0, NUM_REQUESTED_SESSIONS);
        
        yield return op;
        NetGameBrowseResult result = op.GetResult();
        
        if (result != null) {
            m_lobbies.Clear();
            if (result.games != null) {
                m_lobbies = filter_session_list_into_lobby_list(result.games, filter);
                // The difference counts both invalid sessions and sessions the filter rejected.
                if (m_lobbies.Count < result.games.Count) {
                    Debug.Log.LogReportFormat("NetGameModel.RefreshLobbyList(): Omitted {0} invalid lobbies", 
                        result.games.Count - m_lobbies.Count);
                }
            }
            m_cur_page = 0;
        }
    }

    #region Public interface.
    IList<INetLobby> INetGameBrowser.GetList() {
        IList<INetLobby> rval = new List<INetLobby>(RESULTS_PER_PAGE);

        for (int i = 0; i < RESULTS_PER_PAGE; ++i) {
            // On page 2, slot 3 gives index 23. The loop stops at the first index past the end, so
            // the last page may be shorter than ten.
            int idx = m_cur_page * RESULTS_PER_PAGE + i;

            if (idx < m_lobbies.Count) {
                rval.Add(m_lobbies[idx]);
            }
            else {
                break;
            }
        }

        return rval;
    }

    void INetGameBrowser.IncrementPage() {
        if (has_more_pages())
            ++m_cur_page;
    }

    void INetGameBrowser.DecrementPage() {
        if (m_cur_page > 0)
            --m_cur_page;
    }

    int INetGameBrowser.GetPage() {
        return m_cur_page;
    }

    bool INetGameBrowser.HasMorePages() {
        return has_more_pages();
    }

    IEnumerator INetGameBrowser.RefreshList() {
        return refresh_filtered_list(x => true);
    }

    IEnumerator INetGameBrowser.RefreshListWithNoSimSessions() {
        // Keeps only lobbies whose forceSimPhysics flag is not set.
        return refresh_filtered_list(x => !x.forceSimPhysics);
    }
    #endregion

    // Obviously a const, but let's change it with ease, mmkay?
    private const int RESULTS_PER_PAGE = 10;
    private const int NUM_REQUESTED_SESSIONS = 200;
    private INetBridge m_ng;
    private List<NetLobby> m_lobbies;
    private int m_cur_page;
}
} // namespace DORNEMEX.GameState
