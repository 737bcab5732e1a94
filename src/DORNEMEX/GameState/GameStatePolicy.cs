/*
 * Bundles per-mode switches that decide how a race is run, scored and shown, plus one check that
 * reads career progress from the current game state.
 */
using DORNEMEX;

namespace DORNEMEX.GameState
{
    public struct GameStatePolicy
    {
        public bool shouldAdjustSpeedRatingBasedOnUpgrades;
        public bool shouldAdjustInitialPowerBasedOnUpgrades;
        public bool canRecordFirstTrackRating;
        public bool shouldApplyRaceLengthTrackRatingDeduction;
        public bool shouldPlayRaceIntro;
        public bool shouldSpotterConsiderFifthPlaceBadFinish;
        public bool shouldSaveRaceResults;
        public bool shouldUseDefaultLoadingScreen;
        /// <summary>
        /// True only when the current state has career progress whose next event is in the CUP
        /// league; false when it has none.
        /// </summary>
        public bool allowedToPlayRaceIntroForCurrentLeague()
        {
            ICareerProgress pr = GSProxy.gameState.GetCareerProgress();
            if (pr != null)
                return pr.GetLeagueTypeForNextEvent() == LeagueType.CUP;
            else
                return false;
        }

        public bool shouldAllowStageQualifying;
        public Settings.PQRSetting pqrSetting;
    }
}
