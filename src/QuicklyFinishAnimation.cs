/// <summary>
/// Holds one settable flag asking that an animation be finished quickly.
/// </summary>
public class QuicklyFinishAnimation
{
    public bool shouldQuicklyFinishAnimation
    {
        get;
        set;
    }
}
