/*
 * Hosts the overlay system on a Unity object and adds a popup wrapper that gives one overlay first
 * claim on input. Start builds the visual and overlay libraries, the runner, the visual manager
 * and the framework, then hands the runner a top overlay. Each frame, Update ticks the runner,
 * refreshes the visuals and checks whether the contest must be left. In multiplayer the top
 * overlay is a PopupOverlay that places the escape menu over the normal overlay set.
 */
using Overlay;
using System;
using System.Collections.Generic;
using UnityEngine;

class PopupOverlay : IOverlay
{
    private string m_name;
    private IOverlay m_popup;
    private IOverlay m_everything_else;
    private Func<IOverlay, bool> m_should_eat_input;

    public PopupOverlay(string name, IOverlay popup, IOverlay everything_else, Func<IOverlay, bool> should_eat_input)
    {
        m_name = name;
        m_popup = popup;
        m_everything_else = everything_else;
        m_should_eat_input = should_eat_input;
    }

    public IOverlay Update(OverlayMessage k)
    {
        // Input is withheld from the rest if the popup eats input either before or after handling
        // this message, so a message that changes the popup's state is still not passed on.
        bool eating_input = m_should_eat_input(m_popup);

        // Both fields are replaced by whatever overlay each update returns.
        m_popup = OverlaySet.FundamentalOverlayUpdate(m_popup, k);

        eating_input = eating_input || m_should_eat_input(m_popup);

        if (eating_input)
        {
            k = OverlayMessage.None;
        }

        m_everything_else = OverlaySet.FundamentalOverlayUpdate(m_everything_else, k);

        return this;
    }

    public string GetName()
    {
        return m_name;
    }

    public IEnumerator<IVisual> GetVisuals()
    {
        // Popup visuals are yielded before the rest.
        var it_popup = m_popup.GetVisuals();
        while (it_popup.MoveNext())
        {
            yield return it_popup.Current;
        }

        var it_everything_else = m_everything_else.GetVisuals();
        while (it_everything_else.MoveNext())
        {
            yield return it_everything_else.Current;
        }
    }
}


public class OverlaySys : MonoBehaviour
{
    Overlay.OverlayRunner m_or;
    Overlay.VisualManager m_vm;
    Overlay.Framework m_fw;

    static void check_for_quick_exit()
    {
        DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
        // Does nothing until a game master exists and physics has started.
        if (gm == null)
        {
            return;
        }

        if (!gm.HasPhysicsStarted())
        {
            return;
        }

        bool emergency_exit = ApplicationState.ShouldReturnToScreen();

        // Driving backwards forces an exit only when no multiplayer connection is active.
        if (!emergency_exit && !OverlayFactory.IsMultiplayerConnectionActive() && gm.ShouldPlayerBeDisconnectedForDrivingBackwards())
        {
            emergency_exit = true;
        }

        if (emergency_exit)
        {
            Overlay.OverlayHelper.LeaveContest();
            DORNEMEX.Types.MonoLazySingleton<DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer>.Instance.KillBlackScreen();
        }
    }

    static void init_ingame_scaler()
    {
        GameObject go = Overlay.OverlayHelper.FindOverlayObject();
        DORNEMEX.InGameScreenScaler s = go.GetComponent<DORNEMEX.InGameScreenScaler>();
        if (s != null)
        {
            s.Initialize();
        }
    }

	void Start()
    {
        DORNEMEX.Globals.LoadingIndicator.TryPopLoad("ToBePoppedByOverlaySys");

        Overlay.IVisualLibrary vl = VisualFactory.CreateVisualLibrary();
        Overlay.IOverlayLibrary ovl = OverlayFactory.CreateOverlayLibrary(vl);

        init_ingame_scaler();

        // The runner is sized by the player count.
        m_or = new Overlay.OverlayRunner(CarList.GetGlobal().CountPlayers());
        m_vm = new Overlay.VisualManager();
        m_fw = new Overlay.Framework(ovl, m_vm);


        var ov_set = new Overlay.OverlaySet("top", null, new IOverlay[] { OverlayFactory.MakeBeginOverlay(ovl, vl, OverlayPolicy.GetRaceDayStartMode()) });
        // InitialPresent runs on the set before any popup wraps it.
        ov_set.InitialPresent();

        Overlay.IOverlay top_overlay = ov_set;

        if (Overlay.OverlayHelper.IsMultiplayer())
        {
            top_overlay = new PopupOverlay("mp-top", OverlayFactory.GetMPEscMenuOverlay(ovl, vl), ov_set, OverlayFactory.ShouldMPEscMenuConsumeKeys);
        }

        // Visuals are updated once before the runner receives its first overlay.
        m_vm.Update();

        m_or.SetOverlay(top_overlay);
    }

    void OnDestroy()
    {
        m_fw.Destroy();
    }

	void Update()
    {
        m_or.Tick();
        m_vm.Update();
        System.GC.KeepAlive(m_fw);

        check_for_quick_exit();
    }

}
