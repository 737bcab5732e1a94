/*
 * Holds the player's game settings as one serializable Data object, built from experience-based
 * defaults and replaced wholesale when a save is loaded. Defaults.MakeDefaults fills every group
 * of fields and hands the experience-dependent assists to SetDefaultsForExperience; the
 * constructor uses it with Normal. Get and GetSaveData return the same live object, so edits made
 * through Get are what gets saved. NotifyLoad swaps in the loaded object, pushes audio settings to
 * the mixer and, when the command line asks, puts the video fields back to their defaults.
 */
using System;
using UnityEngine;

using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
    public class Settings
    {
        public enum DORNEMEXShadowQuality
        {
            LOW,
            MEDIUM,
            HIGH
        }

        public enum DORNEMEXQualityLevel
        {
            LOW,
            MEDIUM,
            HIGH,
            CUSTOM
        }

        public enum Experience
        {
            Normal = 0,
            Expert = 1
        }

        public enum DamageSettings
        {
            NO_DAMAGE = 0,
            LIGHT_DAMAGE = 1,
            FULL_DAMAGE = 2
        }

        public enum PQRSetting
        {
            PRACTICE_QUALIFY,
            PRACTICE_QUICK_QUALIFY,
            QUALIFY,
            QUICK_QUALIFY,
            RACE_ONLY
        }

        public enum ShiftType
        {
            PADDLE,
            SHIFTER
        }

        /// <summary>
        /// Group all defaults here.
        /// </summary>
        public static class Defaults
        {
            /// <param name="data"></param>
            /// <param name="e"></param>
            public static void SetDefaultsForExperience(Data data, Experience e)
            {
                // Set the experience level in the data.
                data.experience = e;

                // Set the defaults
                if (e == Experience.Normal)
                {
                    // Normal gives a default rating of 85, no damage and both assists on; every
                    // other Experience value falls to the else branch, giving 95, light damage and
                    // both assists off.
                    data.defaultRating = 85;
                    data.damage = DamageSettings.NO_DAMAGE;
                    data.draftMeter = true;
                    data.stabilityHelp = true;
                }
                else
                {
                    data.defaultRating = 95;
                    data.damage = DamageSettings.LIGHT_DAMAGE;
                    data.draftMeter = false;
                    data.stabilityHelp = false;
                }
            }

            /// <param name="e"></param>
            public static Data MakeDefaults(Experience e)
            {
                Data data = new Data();

                // Experience-dependent fields are set first; everything after is the same for
                // every experience level, so two defaults objects differ only in experience,
                // defaultRating, damage, draftMeter and stabilityHelp.
                Defaults.SetDefaultsForExperience(data, e);
                data.racePracticeQualify = PQRSetting.RACE_ONLY;
                data.championshipPracticeQualify = PQRSetting.PRACTICE_QUICK_QUALIFY;
                data.careerPracticeQualify = PQRSetting.PRACTICE_QUICK_QUALIFY;

                data.rumbleEnabled = 1;
                data.draftRumbleEnabled = 1;
                data.steeringSensitivity = 0.5f;
                data.brakeSensitivity = 0.5f;
                data.throttleSensitivity = 0.5f;

                // sfxVolume is later passed to SetVolumeZeroToTen in NotifyLoad, so these volumes
                // sit on a zero-to-ten scale.
                data.musicVolume = 7;
                data.sfxVolume = 10;
                data.automaticTransmission = true;

                // video settings
                data.VSync = 1;
                data.graphicQuality = DORNEMEXQualityLevel.MEDIUM;
                data.shadowQuality = DORNEMEXShadowQuality.MEDIUM;
                data.antialiasing = 0;
                data.bloom = 1;
                data.lensFlare = 0;
                data.lightRays = 0;
                data.replayDepthOfFieldEnabled = 1;

                // wheel configuration defaults
                data.steeringRange = 900;
                data.wheelSteeringSensitivity = 0.5f;
                data.wheelBrakeSensitivity = 0.5f;
                data.wheelThrottleSensitivity = 0.5f;
                data.wheelForceFeedbackStrength = 0.5f;
                data.wheelForceEffectsOn = true;
                data.wheelShiftType = ShiftType.PADDLE;
                data.wheelClutchOn = false;
                data.spotter = "Jordan Vale";

                // global case-by-case settings
                data.useCustomRaceSetup = false;
                data.screenScaleFactor = 1.0f; // This isn't here just because its a magical number, though it currently
                // true, I just want to emphasize that this should never be lower than 1.

                data.playerAgeIsVerified = false;

                return data;
            }
        }

        /// <summary>
        /// Serializable so the whole object can be returned from GetSaveData and come back as the
        /// object given to NotifyLoad; its fields are public and edited directly by callers of Get.
        /// </summary>
        [Serializable]
        public class Data
        {
            // basic settings
            public Experience experience;
            public int defaultRating;
            public DamageSettings damage;
            public bool draftMeter;
            public bool stabilityHelp;
            public bool automaticTransmission;
            public PQRSetting racePracticeQualify;
            public PQRSetting championshipPracticeQualify;
            public PQRSetting careerPracticeQualify;

            // sound and music settings
            public int rumbleEnabled;
            public int draftRumbleEnabled;
            public float steeringSensitivity;
            public float brakeSensitivity;
            public float throttleSensitivity;
            public int steeringRange;
            public int musicVolume;
            public int sfxVolume;

            // wheel configuration
            public float wheelSteeringSensitivity;
            public float wheelBrakeSensitivity;
            public float wheelThrottleSensitivity;
            public float wheelForceFeedbackStrength;
            public bool wheelForceEffectsOn;
            public ShiftType wheelShiftType;
            public bool wheelClutchOn;
            public string spotter;

            // global case-by-case settings
            public bool useCustomRaceSetup;
            public float screenScaleFactor;

            public bool playerAgeIsVerified;

            // video settings
            // 0 = V. Sync OFF, 1 = V. Sync ON
            public int VSync;

            /// <summary>
            /// The video fields from VSync through replayDepthOfFieldEnabled are the ones
            /// NotifyLoad restores when a graphics reset is requested; all other fields keep their
            /// loaded values.
            /// </summary>
            public Settings.DORNEMEXQualityLevel graphicQuality;

            // Shadow quality level for settings.
            public Settings.DORNEMEXShadowQuality shadowQuality;
            
            public int antialiasing;

            // 0 = OFF, 1 = ON
            public int bloom;

            // 0 = OFF, 1 = ON
            public int lensFlare;

            // 0 = OFF, 1 = ON
            public int lightRays;

            // 0 = OFF, 1 = ON
            public int replayDepthOfFieldEnabled;
        }

        /// <summary>
        /// Never null after construction: the constructor fills it, and NotifyLoad replaces it only
        /// with a non-null loaded object.
        /// </summary>
        private Data m_data;

        public Settings()
        {
            // Normal experience is the starting point until a save is loaded.
            m_data = Settings.Defaults.MakeDefaults(Settings.Experience.Normal);
        }

        public Data Get()
        {
            // Returns the live object rather than a copy, so callers change the settings in place.
            return m_data;
        }

        #region from ISavable interface

        public object GetSaveData()
        {
            return m_data;
        }

        /// <param name="o"></param>
        public bool NotifyLoad(object o)
        {
            // Anything that is not a Data, null included, makes the load return false and leaves
            // the current settings untouched.
            Data loaded_data = o as Data;

            if (loaded_data == null)
            {
                return false;
            }

            m_data = loaded_data;

            // Runs after m_data is replaced, so the effects volume passed on the next line is the
            // loaded one; music is ramped by the mixer manager without an argument from here.
            DORNEMEXAudioMixerManager.RampMusicToUserSetting();
            DORNEMEXAudioMixerManager.SetVolumeZeroToTen(DORNEMEXAudioMixerManager.TopLevelMixer.MAIN_EFFECTS, m_data.sfxVolume);

            if (PlatformProxy.platformFeatures.GetCommandLineParams().ShouldResetGraphics())
            {
                // restore the default video settings, in case they were 'corrupted'
                Data defaults = Settings.Defaults.MakeDefaults(m_data.experience);
                // Only the video fields are copied from fresh defaults; those defaults are built
                // with the loaded experience, although MakeDefaults gives the same video values
                // for every experience level.
                m_data.VSync = defaults.VSync;
                m_data.graphicQuality = defaults.graphicQuality;
                m_data.shadowQuality = defaults.shadowQuality;
                m_data.antialiasing = defaults.antialiasing;
                m_data.bloom = defaults.bloom;
                m_data.lensFlare = defaults.lensFlare;
                m_data.lightRays = defaults.lightRays;
                m_data.replayDepthOfFieldEnabled = defaults.replayDepthOfFieldEnabled;
            }

            return true;
        }

        #endregion
    }
}
