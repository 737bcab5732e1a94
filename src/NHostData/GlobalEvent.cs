namespace NHostData
{
    /// <summary>
    /// Race-wide event numbers sent by the physics library; the game only relays them
    /// (CEventProvider.GlobalEvent), so no value is named here.
    /// </summary>
    public enum GlobalEvent
    {
    }
}
