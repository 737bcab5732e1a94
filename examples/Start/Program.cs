// The start: plays the Unity engine's part at launch (see README). Written by the start issue.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
