/*
 * Fills a TrackSettings.Data with a preset chosen from the player's experience setting. It also
 * holds one such record as roster settings that the save system reads and replaces.
 * Settings.Experience.Normal gets the lighter preset and every other experience value gets the
 * harder one, and stages are disabled in both. TrackSettings starts from the Normal preset, and
 * Get and GetSaveData hand out the same live instance, so changes made through either are what
 * gets saved.
 */
using System;
using DORNEMEX;

namespace DORNEMEX.GameState
{
    public static class TrackSettingsDefaults
    {
        public static void SetDefaultsForExperience(TrackSettings.Data dst, Settings.Experience e)
        {
            // set to basic stuff unless we're hard
            if (e == Settings.Experience.Normal)
            {
                dst.aiFactor = TrackSettingsConfig.AIFactorType.AUTO;
                // ShouldUseCustomAI is false under AUTO, so this 87 only matters if aiFactor is
                // later set to CUSTOM.
                dst.custom_ai = 87;

                dst.careerDifficulty = TrackSettingsConfig.CareerDifficultyType.NORMAL;
                // The mode is checked when the defaults are built: career mode gets 4%, any other
                // mode gets 3%. A record built earlier does not change if the mode changes
                // afterwards.
                dst.raceLength = GSProxy.IsCareerMode() ? 
                    TrackSettingsConfig.RaceLengthType.PERCENT_4 : TrackSettingsConfig.RaceLengthType.PERCENT_3;
                dst.wearFactor = TrackSettingsConfig.WearFactorType.WEAR_1X;
                dst.flag = TrackSettingsConfig.FlagSettingsType.NO_FLAGS;
                
            }
            else
            {
                dst.aiFactor = TrackSettingsConfig.AIFactorType.CUSTOM;
                dst.custom_ai = 95;

                dst.careerDifficulty = TrackSettingsConfig.CareerDifficultyType.HARD;
                dst.raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_7;
                dst.wearFactor = TrackSettingsConfig.WearFactorType.WEAR_4X;
                dst.flag = TrackSettingsConfig.FlagSettingsType.ALL_FLAGS;
            }
            // this stuff is always the same
            dst.enableStages = TrackSettingsConfig.EnableStagesType.DISABLED;
        }

        public static TrackSettings.Data MakeDefaults(Settings.Experience e)
        {
            TrackSettings.Data d = new TrackSettings.Data();
            SetDefaultsForExperience(d, e);
            return d;
        }
    }

    public class TrackSettings
    {
        [Serializable]
        public class Data
        {
            public TrackSettingsConfig.AIFactorType aiFactor;
            public int custom_ai;
            public TrackSettingsConfig.CareerDifficultyType careerDifficulty;
            public TrackSettingsConfig.RaceLengthType raceLength;
            public TrackSettingsConfig.WearFactorType wearFactor;
            public TrackSettingsConfig.FlagSettingsType flag;
			public TrackSettingsConfig.EnableStagesType enableStages;
			
            public bool ShouldUseCustomAI()
            {
                return (aiFactor == TrackSettingsConfig.AIFactorType.CUSTOM);
            }

            public TrackSettings.Data Clone()
            {
                // All seven fields are enums or an int, so the shallow MemberwiseClone gives a
                // fully independent copy.
                return (TrackSettings.Data)this.MemberwiseClone();
            }

			/// <summary>
			/// Set and IsEqual list every field by hand, so a field added to Data must be added to
			/// both or copies and comparisons will skip it.
			/// </summary>
			public void Set(TrackSettings.Data d)
			{
				aiFactor = d.aiFactor;
				custom_ai = d.custom_ai;
				careerDifficulty = d.careerDifficulty;
				raceLength = d.raceLength;
				wearFactor = d.wearFactor;
				flag = d.flag;
                enableStages = d.enableStages;
			}

			public bool IsEqual(TrackSettings.Data d)
			{
				return aiFactor == d.aiFactor &&
					   custom_ai == d.custom_ai &&
					   careerDifficulty == d.careerDifficulty &&
					   raceLength == d.raceLength &&
					   wearFactor == d.wearFactor &&
					   flag == d.flag &&
                       enableStages == d.enableStages;
			}
        }

        Data rosterSettings;

        public TrackSettings()
        {
            this.rosterSettings = TrackSettingsDefaults.MakeDefaults(Settings.Experience.Normal);
        }

        public Data Get()
        {
            return this.rosterSettings;
        }

        public object GetSaveData()
        {
            return this.rosterSettings;
        }

        /// <summary>
        /// Anything that is not a Data, including null, returns false and the current settings stay
        /// in place. An accepted object is kept by reference, not copied.
        /// </summary>
        public bool NotifyLoad(object o)
        {
            Data d = o as Data;
            if (d == null)
            {
                return false;
            }
            this.rosterSettings = d;
            return true;
        }
    }
}
