namespace DORNEMEX.UpgradeData
{
    /// <summary>
    /// Values separate which upgrades change cars and which change nothing.
    /// </summary>
    public enum UpgradeType
    {
        UPGRADE,          // Car base upgrade - affects cars in the shop (gameplay servers)
        FACILITY,         // Development facility upgrade - affects cars in development (dev logic server)
        BASE,             // Just a base upgrade - doesn't affect anything
    };
}
