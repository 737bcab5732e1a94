using System;

/// <summary>
/// Circular buffer, max presized to N elements. 
/// FIFO, rolls over when you add a new element past the max N so you lose the first elt in the buffer.
/// You don't actually need circular behavior per-se for what we want
/// to do, but I'm hoping to beat the GC occasionally.
/// </summary>
class CircularBuffer<T> where T : class
{
    /// <summary>
    /// Add reports OverwrittenOldElement so callers can advance their own start bookkeeping when
    /// the oldest entry drops out.
    /// </summary>
    public enum AddResult
    {
        OverwrittenOldElement, Ordinary
    };

    private T[]         m_list;
    /// <summary>
    /// m_wr is both the next write slot and, once wrapped, the physical index of the oldest
    /// element.
    /// </summary>
    private int         m_wr;           // where packets are written (ie the end of the buffer)
    private bool        m_has_wrapped;  // have we overwritten old data with new packets? if so, start is no longer 0

    public CircularBuffer(int n)
    {
        m_list = new T[n];
        Reset();
    }

    /// <summary>
    /// Advance an index around the circular buffer. This handles the circularity.
    /// Examples:
    ///     size 4
    ///     wrap_add(2, 3) == 1
    ///     wrap_add(3, 3) == 2
    /// </summary>
    private static int wrap_add(int idx, int adv, int n)
    {
        DORNEMEXDebug.Assert(adv >= 0);
        DORNEMEXDebug.Assert(idx >= 0);
        DORNEMEXDebug.Assert(n > 0);
        return (idx + adv) % n;
    }

    /// <summary>advance idx </summary>
    private int next_packet(int idx)
    {
        return wrap_add(idx, 1, m_list.Length);
    }

    /// <summary>
    /// convert raw search index into a physical position in our circular buffer.
    /// </summary>
    private int get_packet_idx(int raw_idx)
    {
        // Raw index 0 is always the oldest element. Example, size 4 wrapped with m_wr 1: raw 0
        // maps to slot 1 and raw 3 to slot 0.
        return m_has_wrapped ? wrap_add(m_wr /*effective initial index*/, raw_idx, m_list.Length) : raw_idx;
    }

    private int get_packet_count()
    {
        // Once wrapped the buffer is always full; it never shrinks short of Reset.
        return m_has_wrapped ? m_list.Length : m_wr;
    }

    /// <summary>
    /// Reset only moves indices; old references stay in the array until they are overwritten.
    /// </summary>
    public void Reset()
    {
        m_wr = 0;
        m_has_wrapped = false;
    }

    public AddResult Add(T t)
    {
        m_list[m_wr] = t;
        m_wr = next_packet(m_wr);

        // The first add that makes m_wr reach 0 still reports Ordinary, because nothing was
        // overwritten yet; only later adds overwrite.
        if (m_has_wrapped)
            return AddResult.OverwrittenOldElement;

        if (m_wr == 0)
            m_has_wrapped = true;

        return AddResult.Ordinary;
    }

    public bool ContainsAnyElements()
    {
        // determine empty-ness. If we have one element, then wr will be 1, and has_wrapped will be false. If we are
        // empty then wr will be 0, and has_wrapped will be false.
        return m_wr != 0 || m_has_wrapped == true;
    }

    public int Count()
    {
        return get_packet_count();
    }

    public T GetByIndex(int idx)
    {
        DORNEMEXDebug.Assert(idx >= 0);
        DORNEMEXDebug.Assert(idx < get_packet_count());
        // This check reads the raw slot rather than the mapped one, so after wrapping it tests a
        // different element than the one returned.
        DORNEMEXDebug.Assert(m_list[idx] != null);

        return m_list[get_packet_idx(idx)];
    }

    public delegate int BinarySearchComparable<KeyT>(KeyT key, T o);

    /// <summary>
    /// Returns the index of an exact match, otherwise the negated insertion point.
    /// </summary>
    public int BinarySearch<KeyT>(KeyT key, BinarySearchComparable<KeyT> f)
    {
        int start = 0;
        int stop = Count();

        while (start < stop)
        {
            int i = (stop + start) / 2;
            int r = f(key, m_list[get_packet_idx(i)]);
            if (r == 0)
                return i;

            else if (r < 0)
                stop = i;

            else
                start = i + 1;
        }

        // A miss returns minus the insertion point, so a miss at point 0 gives 0 and cannot be
        // told from an exact hit on index 0.
        return -stop;
    }
}
