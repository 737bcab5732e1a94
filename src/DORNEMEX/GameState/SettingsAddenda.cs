/*
 * Keeps three extra groups of settings, each saved separately through the memory card system
 * alongside the main Settings. Each nested addendum owns one serializable Data object:
 * ResetSaveData writes its defaults into that object, GetSaveData returns it, and NotifyLoad
 * replaces it when the loaded object has the right type. The outer constructor creates all three
 * and registers them with fixed names, versions and orders 3, 4 and 5, and the outer getters hand
 * out each addendum's live Data.
 */
using System;
using UnityEngine;

using DORNEMEX.Types;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.GameState
{
    public class SettingsAddenda
    {
        /// <summary>
        /// Until ResetSaveData or NotifyLoad runs, m_data holds C# field defaults; here that
        /// matches reset, since wheelHint is false either way.
        /// </summary>
        public class SettingsAddendum1 : IMemCardSavable
        {
            public const int VERSION = 1;

            [Serializable]
            public class Data
            {
                public bool wheelHint;
            }

            private Data m_data = new Data();

            public SettingsAddendum1()
            {
            }

            private void reset()
            {
                m_data.wheelHint = false;
            }

            public Data GetData()
            {
                return m_data;
            }

            #region from IMemCardSavable interface

            /// <summary>
            /// Explicit interface implementations, reachable only through an IMemCardSavable
            /// reference such as the one registered in the SettingsAddenda constructor.
            /// </summary>
            void IMemCardSavable.ResetSaveData()
            {
                reset();
            }

            object IMemCardSavable.GetSaveData()
            {
                return m_data;
            }

            bool IMemCardSavable.NotifyLoad(object data)
            {
                // A type mismatch or null returns false and keeps the current object; a match is
                // adopted as it is, not copied field by field.
                Data speaker2 = data as Data;
                if (speaker2 != null)
                {
                    m_data = speaker2;
                    return true;
                }
                
                return false;
            }

            #endregion
        }

        public class SettingsAddendum2 : IMemCardSavable
        {
            public const int VERSION = 0;

            [Serializable]
            public class Data
            {
                /// <summary>
                /// Showing the player 2 the wheel hint.
                /// </summary>
                public bool player2WheelHint;
                /// <summary>
                /// Reset sets 900, the same value Settings uses for its default steeringRange.
                /// </summary>
                public int player2WheelSteeringRange;
                public float deadzoneSteering;
                public float deadzoneThrottle;
                public float deadzoneBrake;
                public float deadzoneClutch;

                public int gamepadConfiguration;
            }

            /// <summary>
            /// Before reset, player2WheelSteeringRange is 0 rather than 900, because a new Data
            /// holds C# defaults; GetData returns that state if called before ResetSaveData or
            /// NotifyLoad.
            /// </summary>
            private Data m_data = new Data();

            public SettingsAddendum2()
            {
            }

            private void reset()
            {
                m_data.player2WheelHint = false;
                m_data.player2WheelSteeringRange = 900;
                m_data.deadzoneSteering = 0;
                m_data.deadzoneThrottle = 0;
                m_data.deadzoneBrake = 0;
                m_data.deadzoneClutch = 0;
                m_data.gamepadConfiguration = 0;
            }

            public Data GetData()
            {
                return m_data;
            }

            #region from IMemCardSavable interface

            void IMemCardSavable.ResetSaveData()
            {
                reset();
            }

            object IMemCardSavable.GetSaveData()
            {
                return m_data;
            }

            bool IMemCardSavable.NotifyLoad(object data)
            {
                Data speaker2 = data as Data;
                if (speaker2 != null)
                {
                    // No values are pushed anywhere on load here; callers read them later through
                    // GetData.
                    m_data = speaker2;

                    return true;
                }

                return false;
            }

            #endregion
        }

        public class SettingsAddendum3 : IMemCardSavable
        {
            public const int VERSION = 0;

            [Serializable]
            public class Data
            {
                /// <summary>
                /// Spotter volume on the zero-to-ten scale; NotifyLoad passes it to
                /// SetVolumeZeroToTen on the spotter mixer.
                /// </summary>
                public int spotterVolume;
            }

            private Data m_data = new Data();

            public SettingsAddendum3()
            {
            }

            private void reset()
            {
                m_data.spotterVolume = 10;
            }

            public Data GetData()
            {
                return m_data;
            }

            /// <summary>
            /// This is here so that we can get the default volume on a per-language basis without the
            /// Settings Addendum being registered. The Addendum is not registered before the evil LoadSettings
            /// WarningPopup appears.
            /// </summary>
            static public Data GetDefaultData()
            {
                // A throwaway instance is reset and its Data returned, so callers get default
                // values without touching the registered addendum; reset is needed because the
                // constructor leaves spotterVolume at 0.
                SettingsAddendum3 sa3 = new SettingsAddendum3();
                sa3.reset();

                return sa3.m_data;
            }

            #region from IMemCardSavable interface

            void IMemCardSavable.ResetSaveData()
            {
                reset();
            }

            object IMemCardSavable.GetSaveData()
            {
                return m_data;
            }

            bool IMemCardSavable.NotifyLoad(object data)
            {
                Data speaker3 = data as Data;
                if (speaker3 != null)
                {
                    m_data = speaker3;
                    // Unlike the other two addenda, loading applies the value at once, so the
                    // spotter mixer follows the loaded spotterVolume; ResetSaveData only changes
                    // the stored value.
                    DORNEMEXAudioMixerManager.SetVolumeZeroToTen(DORNEMEXAudioMixerManager.TopLevelMixer.MAIN_SPOTTER, m_data.spotterVolume);
                    return true;
                }

                return false;
            }

            #endregion
        }

        private SettingsAddendum1 m_addendum1;
        private SettingsAddendum2 m_addendum2;
        private SettingsAddendum3 m_addendum3;

        public SettingsAddenda()
        {
            m_addendum1 = new SettingsAddendum1();
            // Name, version and order are what the memory card system registers this addendum
            // under; the inline note marks the order as fixed because it sets load and save
            // priority.
            MemCardSystem.RegisterSavable("SettingsAddendum1", 
                                          SettingsAddendum1.VERSION, 3/*order. don't ever change this as it determines priority on load/save.*/, 
                                          m_addendum1);

            m_addendum2 = new SettingsAddendum2();
            MemCardSystem.RegisterSavable("SettingsAddendum2",
                                          SettingsAddendum2.VERSION, 4/*order. don't ever change this as it determines priority on load/save.*/,
                                          m_addendum2);

            m_addendum3 = new SettingsAddendum3();
            MemCardSystem.RegisterSavable("SettingsAddendum3",
                                          SettingsAddendum3.VERSION, 5/*order. don't ever change this as it determines priority on load/save.*/,
                                          m_addendum3);
        }

        /// <summary>
        /// Retrieve the data for this addendum.
        /// </summary>
        public SettingsAddendum1.Data GetSettingsAddendum1Data()
        {
            // Returns the addendum's current object, so after a load it is the loaded instance and
            // edits go into the saved data.
            return m_addendum1.GetData();
        }

        /// <summary>
        /// Retrieve the data for this addendum.
        /// </summary>
        public SettingsAddendum2.Data GetSettingsAddendum2Data()
        {
            return m_addendum2.GetData();
        }

        /// <summary>
        /// Retrieve the data for this addendum.
        /// </summary>
        public SettingsAddendum3.Data GetSettingsAddendum3Data()
        {
            return m_addendum3.GetData();
        }
    }
}
