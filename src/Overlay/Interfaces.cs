/*
 * Defines the vocabulary of the overlay system: the input and system messages an overlay reacts
 * to, on and off visibility with instant or animated transitions, and interfaces for overlays, the
 * visuals they show, the libraries that look both up by name, and a manager that moves sets of
 * visuals between visible and hidden. An overlay's Update takes a message and can hand back
 * another overlay. The season standing interface gives overlays read-only season and standings
 * data.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using UnityEngine;

namespace Overlay
{
    /// <summary>
    /// Messages sent to overlays: system messages and the menu buttons OverlayRunner maps. Select
    /// and Affirm are the primary (accept) button.
    /// </summary>
    public enum Message
    {
        None,
        Activate,
        Deactivate,
        PrimarySelect,
        /// <summary>
        /// Select and Affirm have the same value as PrimarySelect, so one switch over Message
        /// cannot have separate cases for them, and a value prints under only one of the three
        /// names.
        /// </summary>
        Select = PrimarySelect,
        Affirm = PrimarySelect,
        SecondarySelect,
        TertiarySelect,
        Cancel,
        Start,
        Back,
        LeftShoulder,
        RightShoulder,
        Up,
        Down,
        Left,
        Right,
        AnalogUp,
        AnalogDown,
        AnalogLeft,
        AnalogRight,
        RaceInfo,
        CarInfo,
        ChangeView,
        ToggleMirror,
    }

    public enum Vis
    {
        Off,
        On,
    }

    public enum TransitionType
    {
        Instant,
        Animated,
    }

    /// <summary>
    /// Returns the overlay to switch to, or null to stay.
    /// </summary>
    public delegate IOverlay UpdateFunc(OverlayMessage k);

    public interface IOverlay
    {
        string GetName();
        IEnumerator<IVisual> GetVisuals();
        /// <summary>
        /// Same signature as UpdateFunc.
        /// </summary>
        IOverlay Update(OverlayMessage k);
    }

    public interface IOverlayLibrary
    {
        IOverlay this[string name] { get; }
    }

    public interface IEscMenuOverlay
    {
        void SetReturnToOverlay(string name);
        void SetFocusPlayer(int player_idx);
    }

    public interface IVisual
    {
        string GetName();
        /// <summary>
        /// Returns an IEnumerator, so a caller can step the transition over several frames, for
        /// example as a Unity coroutine.
        /// </summary>
        IEnumerator StartTransition(Vis v, TransitionType tt);
        IVisual CloneForSplitscreen(int viewport_idx, int viewport_cnt);
    }

    public interface IVisualPackage
    {
        string GetName();
        IEnumerable<IVisual> GetVisuals();
    }

    public interface IVisualLibrary
    {
        IVisualPackage this[string name] { get; }
    }

    public interface IVisualManager
    {
        /// <summary>
        /// An IEnumerator is used up once it has been walked, so each call needs a fresh one, such
        /// as a new result from IOverlay.GetVisuals.
        /// </summary>
        void SetVisibility(IEnumerator<IVisual> ve, Vis v, TransitionType tt);
        bool IsCompletelyVis(IEnumerator<IVisual> ve, Vis v);
    }

    public interface ISeasonStandingState
    {
        bool HasSeasonProgress();
        bool HasSeasonStandings();
        bool IsSeasonFinished();
        int GetPreviousEventIdx();
        ParticipantId GetPlayerParticipantId();
        ISeasonInfo GetSeasonInfo();
        int SeasonGetCurrentBracketTotalDrivers();
        Sprite GetChaseGraphic(int event_idx);
        SPParticipantStandingsDisplayRow[] GetPointsSortedStandings();
        SPParticipantStandingsDisplayRow[] GetChaseSortedStandings();
        int GetPlayerPointsPos();
        int GetPlayerBracketPos();
        bool IsPlayerInChase();
        bool IsParticipantInPlayoffs(ParticipantId participant_id);
        string GetCurrentBracketDisplayName();
        SPParticipantStandingsDisplayRow GetPlayerPreraceStanding();
        int GetEliminationCount();
    }
}
