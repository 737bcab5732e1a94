/*
 * Two nullable override flags; Empty gives an instance with both set to null.
 */
using System;

namespace DORNEMEX.GameState
{
    public struct SettingsOverrides
    {
        /// <summary>
        /// Builds a new value and clears both fields, giving an instance with no overrides set.
        /// </summary>
        public static SettingsOverrides Empty
        {
            get
            {
                SettingsOverrides settingOverride = new SettingsOverrides();
                settingOverride.Clear();
                return settingOverride;
            }
        }
        
        public void Clear()
        {
            stabilityHelp = null;
            allowCustomRaceSetup = null;
        }

        // I wish we could have an Optional<T> which didn't alloc
        public System.Nullable<bool> stabilityHelp;
        public System.Nullable<bool> allowCustomRaceSetup;
    }
}
