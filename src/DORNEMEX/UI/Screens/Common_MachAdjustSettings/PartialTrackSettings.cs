/*
 * A subset of track settings: AI factor, career AI, an integer AI level, flags, stages, wear and
 * race length, each typed by a nested TrackSettingsConfig type.
 */
namespace DORNEMEX.UI.Screens.Common_MachAdjustSettings
{
    internal struct PartialTrackSettings
    {
        public TrackSettingsConfig.AIFactorType ai_factor;
        public TrackSettingsConfig.CareerDifficultyType career_ai;
        public int ai_level;
        public TrackSettingsConfig.FlagSettingsType flags;
        public TrackSettingsConfig.EnableStagesType enable_stages;
        public TrackSettingsConfig.WearFactorType wear;
        public TrackSettingsConfig.RaceLengthType length;
    }
}
