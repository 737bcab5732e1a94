/*
 * Holds the fixed option tables for the track settings: AI factor, race length, wear, career
 * difficulty, flags and stages. Each table pairs an enum value with its display text and is
 * exposed as a read-only collection. The tables serve both for listing the choices and, through
 * find_x, for finding the entry of a stored value. Race length also turns a setting into a lap
 * count for an event, using the enum's numeric value as the percentage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Game;

using DORNEMEX.GameState;

namespace DORNEMEX
{
    public static class TrackSettingsConfig
    {
        /// <summary>
        /// Each table is a ReadOnlyCollection wrapper, so callers can read it, but adding, removing
        /// or replacing entries throws NotSupportedException.
        /// </summary>
        public static IList<AIFactorInfo> GetAvailableAIFactors()
        {
			return m_ai_factors;
        }

		public static IList<RaceLengthInfo> GetAvailableRaceLengths()
		{
			return m_race_lengths;
		}

		public static IList<WearFactorInfo> GetAvailableWearFactors()
		{
			return m_wear_factors;
		}

		public static IList<CareerDifficultyInfo> GetAvailableCareerDifficulties()
		{
			return m_career_difficulties;
		}

		public static IList<FlagSettingsInfo> GetAvailableFlagSettings()
		{
			return m_flag_settings;
		}

        public static IList<EnableStagesInfo> GetAvailableEnableStages()
        {
            return m_enable_stages;
        }

        /// <summary>
        /// Base of every option entry: find_x matches on t, and displayText is the label stored
        /// with it.
        /// </summary>
        public class EnumStringPair<EnumT>
        {
            public readonly EnumT t;
            public readonly string displayText;
            public EnumStringPair(EnumT t, string displayText)
            {
                this.t = t;
                this.displayText = displayText;
            }
        }

        public enum AIFactorType
        {
            AUTO_MINUS_2 = 0,
            AUTO = 1,
            AUTO_PLUS_2 = 2,
            CUSTOM = 3,
        }

        public class AIFactorInfo : EnumStringPair<AIFactorType>
        {
            public AIFactorInfo(AIFactorType t, string displayText) : base(t, displayText) { }
        }
		
        readonly static IList<AIFactorInfo> m_ai_factors = new System.Collections.ObjectModel.ReadOnlyCollection<AIFactorInfo>
			(
                new AIFactorInfo[]
                {
                    new AIFactorInfo(AIFactorType.AUTO_MINUS_2, "Auto (Easy)"),
                    new AIFactorInfo(AIFactorType.AUTO, "Auto"),
                    new AIFactorInfo(AIFactorType.AUTO_PLUS_2, "Auto (Hard)"),
                    new AIFactorInfo(AIFactorType.CUSTOM, "Custom"),
                }
            );

        /// <summary>
        /// Each value equals its percentage and GetRaceLengthPercentage simply casts it, so a new
        /// length must be given the number it stands for.
        /// </summary>
        public enum RaceLengthType
        {
            PERCENT_2   = 2,
            PERCENT_3   = 3,
            PERCENT_4   = 4,
            PERCENT_7   = 7,
            PERCENT_13  = 13,
            PERCENT_25  = 25,
            PERCENT_50  = 50,
            PERCENT_100 = 100,
        }

        public class RaceLengthInfo : EnumStringPair<RaceLengthType>
        {
            public RaceLengthInfo(RaceLengthType t, string displayText) : base(t, displayText) { }

			/// <summary>
			/// Multiplies the event's full lap count by the percentage over 100 and rounds with
			/// Mathf.Round, which sends exact halves to the even integer. The result is then raised
			/// to at least 1. For example, 200 laps at 3% gives 6, 150 laps at 3% gives 4.5 rounded
			/// to 4, and 30 laps at 2% gives 0.6 rounded to 1.
			/// </summary>
			public int GetLapCountForEvent(EventId e)
			{
                IEventInfo info = EventListUtil.GetEventInfo(e);
				int count = (int)Mathf.Round((float)info.laps * (float)GetRaceLengthPercentage(this.t) / 100.0f);
				count = DORNEMEXMath.iMax(count, 1);
				return count;
			}
        }
		
        readonly static IList<RaceLengthInfo> m_race_lengths = new System.Collections.ObjectModel.ReadOnlyCollection<RaceLengthInfo>
			(
                new RaceLengthInfo[]
                {
                    new RaceLengthInfo(RaceLengthType.PERCENT_2, "2%"),
                    new RaceLengthInfo(RaceLengthType.PERCENT_3, "3%"),
                    new RaceLengthInfo(RaceLengthType.PERCENT_4, "4%"),
                    new RaceLengthInfo(RaceLengthType.PERCENT_7, "7%"),
                    new RaceLengthInfo(RaceLengthType.PERCENT_13, "13%"),
                    new RaceLengthInfo(RaceLengthType.PERCENT_25, "25%"),
                    new RaceLengthInfo(RaceLengthType.PERCENT_50, "50%"),
                    new RaceLengthInfo(RaceLengthType.PERCENT_100, "100%"),
                }
            );

        public enum WearFactorType
        {
            WEAR_1X = 0,
            WEAR_2X = 1,
            WEAR_3X = 2,
            WEAR_4X = 3,
        }

        public class WearFactorInfo : EnumStringPair<WearFactorType>
        {
            public WearFactorInfo(WearFactorType t, string displayText) : base(t, displayText) { }
        }
		
        readonly static IList<WearFactorInfo> m_wear_factors = new System.Collections.ObjectModel.ReadOnlyCollection<WearFactorInfo>
			(
                new WearFactorInfo[]
                {
                    new WearFactorInfo(WearFactorType.WEAR_1X, "Normal"),
                    new WearFactorInfo(WearFactorType.WEAR_2X, "2x Normal"),
                    new WearFactorInfo(WearFactorType.WEAR_3X, "3x Normal"),
                    new WearFactorInfo(WearFactorType.WEAR_4X, "4x Normal"),
                }
            );

        /// <summary>
        /// The values are not consecutive, and find_x matches by value, so the order of rows in the
        /// table does not affect lookup.
        /// </summary>
        public enum CareerDifficultyType
        {
            EASY = -3,
            NORMAL = 0,
            HARD = 3,
            LEGEND = 6,
        }

        public class CareerDifficultyInfo : EnumStringPair<CareerDifficultyType>
        {
            public CareerDifficultyInfo(CareerDifficultyType t, string displayText) : base(t, displayText) { }
        }
		
        readonly static IList<CareerDifficultyInfo> m_career_difficulties = new System.Collections.ObjectModel.ReadOnlyCollection<CareerDifficultyInfo>
			(
                new CareerDifficultyInfo[]
                {
                    new CareerDifficultyInfo(CareerDifficultyType.EASY, "Easy"),
                    new CareerDifficultyInfo(CareerDifficultyType.NORMAL, "Normal"),
                    new CareerDifficultyInfo(CareerDifficultyType.HARD, "Hard"),
                    new CareerDifficultyInfo(CareerDifficultyType.LEGEND, "Legend"),
                }
            );

        public enum FlagSettingsType
        {
            NO_FLAGS = 0,
            BLACK_FLAGS = 1,
            ALL_FLAGS = 2,
            ALL_FLAGS_STRICT_YELLOWS = 3,
            /// <summary>
            /// CLASSIC has the same value as ALL_FLAGS, so looking it up finds the "All (Relaxed
            /// Yellow)" row and it has no row of its own.
            /// </summary>
            CLASSIC = ALL_FLAGS
        }

        public class FlagSettingsInfo : EnumStringPair<FlagSettingsType>
        {
            public FlagSettingsInfo(FlagSettingsType t, string displayText) : base(t, displayText) { }
        }
		
        readonly static IList<FlagSettingsInfo> m_flag_settings = new System.Collections.ObjectModel.ReadOnlyCollection<FlagSettingsInfo>
			(
                new FlagSettingsInfo[]
                {
                    new FlagSettingsInfo(FlagSettingsType.NO_FLAGS, "No Flags"),
                    new FlagSettingsInfo(FlagSettingsType.BLACK_FLAGS, "Black Flags"),
                    new FlagSettingsInfo(FlagSettingsType.ALL_FLAGS, "All (Relaxed Yellow)"),
                    new FlagSettingsInfo(FlagSettingsType.ALL_FLAGS_STRICT_YELLOWS, "All (Strict Yellow)"),
                }
            );

        /// <summary>
        /// DISABLED is 0, the enum's default, so a Data created without the defaults helper already
        /// has stages disabled.
        /// </summary>
        public enum EnableStagesType
        {
            DISABLED,
            ENABLED,
        }

        public class EnableStagesInfo : EnumStringPair<EnableStagesType>
        {
            public EnableStagesInfo(EnableStagesType t, string displayText) : base(t, displayText) { }
        }

        private readonly static IList<EnableStagesInfo> m_enable_stages = new System.Collections.ObjectModel.ReadOnlyCollection<EnableStagesInfo>
            (
                new EnableStagesInfo[]
                {
                    new EnableStagesInfo(EnableStagesType.DISABLED, "Single Race Stage"),
                    new EnableStagesInfo(EnableStagesType.ENABLED,  "Three Race Stages"),
                }
            );
		#region GetSettingInfo

		/// <summary>
		/// Searches the list in order, comparing each entry's t with Equals, and returns the first
		/// match. It returns null when the value has no row, such as an integer 5 cast to
		/// RaceLengthType.
		/// </summary>
		private static T find_x<T, EnumT>(IList<T> l, EnumT e) 
			where T : TrackSettingsConfig.EnumStringPair<EnumT>
			where EnumT : IComparable
		{
			for (int i = 0; i < l.Count; ++i)
			{
				var oe = l[i].t;
				if (oe.Equals(e))
				{
					return l[i];
				}
			}
			return null;
		}

		public static AIFactorInfo GetAIFactorInfo(AIFactorType ai)
		{
			return find_x(TrackSettingsConfig.m_ai_factors, ai);
		}

		public static RaceLengthInfo GetRaceLengthInfo(RaceLengthType t)
		{
			return find_x(TrackSettingsConfig.m_race_lengths, t);
		}

		public static WearFactorInfo GetWearFactorInfo(TrackSettingsConfig.WearFactorType w)
		{
			return find_x(TrackSettingsConfig.m_wear_factors, w);
		}

		public static CareerDifficultyInfo GetCareerDifficultyInfo(TrackSettingsConfig.CareerDifficultyType cd)
		{
			return find_x(TrackSettingsConfig.m_career_difficulties, cd);
		}

		public static FlagSettingsInfo GetFlagSettingsInfo(TrackSettingsConfig.FlagSettingsType flag)
		{
			return find_x(TrackSettingsConfig.m_flag_settings, flag);
		}

		public static EnableStagesInfo GetEnableStagesInfo(TrackSettingsConfig.EnableStagesType t)
		{
			return find_x(TrackSettingsConfig.m_enable_stages, t);
		}
		#endregion GetSettingInfo
		
		/// <summary>
		/// Depends on each RaceLengthType member equalling its percentage, so PERCENT_25 gives 25.
		/// </summary>
		public static int GetRaceLengthPercentage(TrackSettingsConfig.RaceLengthType t)
		{
			return (int)t;
		}
    }
}
