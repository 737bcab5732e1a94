/// <summary>
/// Static panic and assertion entry points that the other classes call with a condition, message or
/// format arguments.
/// </summary>
public class DORNEMEXDebug
{
    public DORNEMEXDebug()
    {

    }

    public static void Panic(string message)
    {
    }

    public static void Assert(bool v)
    {
    }

    public static void Assert(bool v, string fmt, params object[] args)
    {
    }
}
