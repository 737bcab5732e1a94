/// <summary>
/// Cycles through a fixed table of forced AI track ratings, where index zero's -1 means no forcing,
/// and pushes each choice into the global track rating controller before reloading AI skill from
/// its effective rating. CycleRating wraps both ways: from index 0 with dir -1, (0 + 6 - 1) % 6 = 5
/// selects 105.
/// </summary>
public class DORNEMEXForcedTrackRatingManager {
	//!!! index zero is for not forcing track rating
	int[] m_forced_track_rating_table = new int[] {
		-1,
		85,
		90,
		95,
		100,
		105
	};

	public DORNEMEXForcedTrackRatingManager(){
	}

	int m_current_idx;

	public int GetRating() {
		return m_forced_track_rating_table[m_current_idx];
	}

	public void CycleRating(int dir) {
		int rlen = m_forced_track_rating_table.Length;
		m_current_idx = (int)((m_current_idx + rlen + dir) % rlen);

		var otc = DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController();

		otc.SetIsForced(m_forced_track_rating_table[m_current_idx] > 0);
		otc.SetForcedRating(m_forced_track_rating_table[m_current_idx]);

		var update_base_rating = false;
		otc.UpdateEffectiveRating(update_base_rating);

		DORNEMEXGameMaster.GetGlobal().ReloadAiSkill(DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().GetEffectiveRating());
	}

};
