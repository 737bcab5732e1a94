using System;
using System.Collections.Generic;

namespace DORNEMEX.GameState {

/// <summary>
/// FIFO of pending network errors, with duplicates kept out.
/// </summary>
internal class NetErrorQueue {
    public NetErrorQueue() {
        m_q = new Queue<INetError>();
        // Link in with the old idiom because we don't want to have to
        // search out every usage of Post(-1) and update the interface to deal
        // w/the managerial state.
        g_global = this;
    }

    public static NetErrorQueue Global() {
        return g_global;
    }

    public void Add(INetError n) {
        // Don't add us to the queue if we're already there.
        if (!m_q.Contains(n)) {
            m_q.Enqueue(n);
        }
    }

    public bool HasError() {
        return m_q.Count > 0;
    }

    public INetError PeekError() {
        if (!HasError())
            return null;
        return m_q.Peek();
    }

    public void ConsumeError() {
        if (HasError())
            m_q.Dequeue();
    }

    public void Clear() {
        m_q.Clear();
    }

    private Queue<INetError> m_q;
    private static NetErrorQueue g_global;
}
} // namespace DORNEMEX.GameState
