namespace DORNEMEX.GameState {
/// <summary>
/// Holds one SeasonProgress, the two view models its caching hands out, and whether caching is on.
/// </summary>
public class SeasonProgressBundle {
  SeasonProgress m_season_progress;
  SeasonProgressViewModel m_season_progress_view_model;
  SeasonProgressPlayerViewModel m_season_progress_player_view_model;
  bool m_caching_is_connected = false;

  public SeasonProgressBundle(SeasonProgress season_progress) {
    m_season_progress = season_progress;
  }

  public SeasonProgress GetSeasonProgress() {
    return m_season_progress;
  }

  /// <summary>
  /// Returns null until ConnectViewModels has run.
  /// </summary>
  public ISeasonProgressViewModel GetSeasonProgressViewModel() {
    return m_season_progress_view_model;
  }

  public ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel() {
    return m_season_progress_player_view_model;
  }

  public void ConnectViewModels() {
    SeasonProgressViewModel season_progress_view_model;
    SeasonProgressPlayerViewModel season_progress_player_view_model;
    // BeginCaching and EndCaching are called through the ISeasonProgress interface.
    ISeasonProgress season_progress = m_season_progress;
    season_progress.BeginCaching(
      out season_progress_view_model, out season_progress_player_view_model);
    m_season_progress_view_model = season_progress_view_model;
    m_season_progress_player_view_model = season_progress_player_view_model;
    // Set only after BeginCaching returns, so a throwing call leaves the bundle reported as
    // disconnected.
    m_caching_is_connected = true;
  }

  public void DisconnectViewModels() {
    ISeasonProgress season_progress = m_season_progress;
    // The view model fields are not cleared, so the getters keep returning the last connected
    // instances.
    season_progress.EndCaching();
    m_caching_is_connected = false;
  }

  public bool AreViewModelsConnected() {
    return m_caching_is_connected;
  }
}
} // namespace
