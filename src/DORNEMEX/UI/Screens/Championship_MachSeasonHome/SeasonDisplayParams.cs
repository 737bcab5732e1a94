/*
 * Carries the season progress, its two view models and the player's persona from the home handler
 * to the SetSeasonDisplay action in one value; the constructor only copies its four arguments.
 */
using UnityEngine;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Championship_MachSeasonHome {
public struct SeasonDisplayParams
{
	public ISeasonProgress seasonProgress;
	public ISeasonProgressViewModel seasonProgressViewModel;
	public ISeasonProgressPlayerViewModel seasonProgressPlayerViewModel;
	public IPersona playerPersona;

	public SeasonDisplayParams(ISeasonProgress season_progress, ISeasonProgressViewModel season_progress_view_model, ISeasonProgressPlayerViewModel season_progress_player_view_model, IPersona player_persona) {
		this.seasonProgress = season_progress;
		this.seasonProgressPlayerViewModel = season_progress_player_view_model;
		this.seasonProgressViewModel = season_progress_view_model;
		this.playerPersona = player_persona;
	}
}
}
