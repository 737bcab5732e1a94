namespace DORNEMEX.Utility.MemCard
{
    /// <summary>
    /// Object saved to and loaded from save data.
    /// </summary>
    public interface IMemCardSavable
    {
        void ResetSaveData();
        object GetSaveData();

        ///////////////////////////////////////////////////
        // DO NOT RETURN BEFORE THIS FUNCTION FINISHES!!! 
        // (on PS3 you will introduce mem leak)
        ///////////////////////////////////////////////////
        bool NotifyLoad( object data );
    }
}
