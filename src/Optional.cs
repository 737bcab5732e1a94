/// <summary>
/// Holds a value plus a presence flag. Clear only resets the flag, so Value still returns the last
/// stored value; before any Set it returns default(T).
/// </summary>
public class Optional<T>
{
    bool m_is_present;
    T    m_t;

    public Optional()
    {
        m_is_present = false;
    }

    public bool HasValue()
    {
        return m_is_present;
    }

    public T Value()
    {
        return m_t;
    }

    public void Set(T t)
    {
        m_t = t;
        m_is_present = true;
    }

    public void Clear()
    {
        m_is_present = false;
    }
}
