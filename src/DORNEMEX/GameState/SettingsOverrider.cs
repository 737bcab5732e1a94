using System.Runtime.Serialization; // for saving stuff

namespace DORNEMEX.GameState
{
    /// <summary>
    /// This class provides data for the ability to temporarily change (override)
    /// the game's settings.
    /// </summary>
    public class SettingsOverrider : ISettingsOverrider
    {
        private SettingsOverrides m_settings;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SettingsOverrider()
        {
        }

        #region from ISettingsOverrider interface

        /// <param name="s"></param>
        void ISettingsOverrider.SetSettingsOverrides(SettingsOverrides s)
        {
            // Keeps the reference as given; it stays null until it is set.
            m_settings = s;
        }

        SettingsOverrides ISettingsOverrider.GetSettingsOverrides()
        {
            return m_settings;
        }

        #endregion
    }
}
