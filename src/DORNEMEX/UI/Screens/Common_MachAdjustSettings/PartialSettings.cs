/*
 * A subset of game settings: assist toggles, damage, and a PQRSetting each for race, championship
 * and career. The using static import lets nested Settings types be named directly.
 */
using static DORNEMEX.GameState.Settings;

namespace DORNEMEX.UI.Screens.Common_MachAdjustSettings
{
    internal struct PartialSettings
    {
        public bool stability_help;
        public bool use_custom_setups;
        public DamageSettings damage_setting;
        public bool auto_transmission;
        public PQRSetting race_mode;
        public PQRSetting championship_mode;
        public PQRSetting career_mode;
    }
}
