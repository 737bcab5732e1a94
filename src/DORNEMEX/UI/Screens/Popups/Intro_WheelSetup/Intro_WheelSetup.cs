/*
 * Shows a wheel-setup popup where the player steps through the steering rotation ranges offered by
 * the wheel settings handler, starting at the index of the saved steeringRange. The list of ranges
 * is read once in mach_init and turned into display strings such as "900 degrees". The "Increment"
 * and "Decrement" actions move a single shared index and redraw the selector. The
 * "GetSteeringRange" request returns the degree value at that index, so the handler can store the
 * choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Popups.Intro_WheelSetup {
  public class Intro_WheelSetup : AMachScreen {
    [SerializeField] private MachVerticalList_Wrapper m_rotation_selector;
    [SerializeField] private Animator m_anim;

    /// <summary>
    /// Raw degree values, in the same order as m_rotation_range, so one index addresses both lists.
    /// </summary>
    private List<int> m_steering_ranges;
    /// <summary>
    /// Position of the current choice in both lists; only increment and decrement change it after
    /// init.
    /// </summary>
    private int m_steering_range_idx;
    private List<string> m_rotation_range;

    private const string DEVICE_ROTATION_RANGE_ID = "Device Rotation Range";
    private const string ANIM_TRANSITION_ON = "TransitionOn";
    private const string ANIM_TRANSITION_OFF = "TransitionOff";
    private const bool IS_SKIPPABLE = false;
    private const bool IS_LOOPING = false;
    private const float SPACE_AROUND_MESSAGE = 26f;

    protected override void mach_init() {
      base.mach_init();

      m_rotation_range = new List<string>();

      // Copies the handler's list, so later reads here work on this screen's own snapshot.
      m_steering_ranges = new List<int>(Screens.Options_ControllerSettingsWheel.Options_ControllerSettingsWheelHandler.GetWheelRotationRangeList());
      for (int i = 0; i < m_steering_ranges.Count; ++i) {
        m_rotation_range.Add(string.Format("{0} degrees", m_steering_ranges[i]));
      }

      GameState.Settings.Data settings = GameState.GSProxy.playerState.GetSettingsData();
      // Starts the selector at the saved range rather than at the first entry.
      m_steering_range_idx = Screens.Options_ControllerSettingsWheel.Options_ControllerSettingsWheelHandler.FindSteeringRangeIdx(settings.steeringRange);

      // The two flags tell the selector whether the start index is already the first or the last
      // entry.
      m_rotation_selector.InitVisuals(
        m_steering_range_idx <= 0, 
        m_steering_range_idx >= (m_steering_ranges.Count - 1), 
        m_anim_system);
      m_rotation_selector.SetData(
        MachDataElementUtil.MakeVListSubDataElement(
          DEVICE_ROTATION_RANGE_ID, 
          MachDataElementUtil.CreateControlNodes(m_rotation_range.ToArray()),
          m_steering_range_idx.ToString()));
      m_rotation_selector.OnSelected();

      m_msg_handler_registry.RegisterAction("Increment", increment);
      m_msg_handler_registry.RegisterAction("Decrement", decrement);

      m_msg_handler_registry.RegisterRequest<int>("GetSteeringRange", get_steering_range);
    }

    protected override IEnumerator mach_transition_on() {
      yield return base.mach_transition_on();

      DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, IS_LOOPING);
      yield return m_anim_system.PlayTransition(transition_on, IS_SKIPPABLE);
    }

    protected override IEnumerator mach_transition_off() {
      yield return base.mach_transition_off();

      DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, IS_LOOPING);
      yield return m_anim_system.PlayTransition(transition_off, IS_SKIPPABLE);
    }

    private IEnumerator increment() {
      ++m_steering_range_idx;
      // Clamps at the last entry instead of wrapping. With 4 ranges and the index at 3, ++ gives 4
      // and the loop brings it back to 3.
      while (m_steering_range_idx >= m_steering_ranges.Count) {
        --m_steering_range_idx;
      }

      // Rebuilds the whole list data with the new index as a string, so the selector's data
      // follows m_steering_range_idx.
      m_rotation_selector.SetData(
        MachDataElementUtil.MakeVListSubDataElement(
          DEVICE_ROTATION_RANGE_ID,
          MachDataElementUtil.CreateControlNodes(m_rotation_range.ToArray()),
          m_steering_range_idx.ToString()));

      yield return m_rotation_selector.Increment(m_steering_range_idx >= (m_steering_ranges.Count - 1));
    }

    private IEnumerator decrement() {
      --m_steering_range_idx;
      // Clamps at the first entry. At index 0, -- gives -1 and the loop restores 0.
      while (m_steering_range_idx < 0) {
        ++m_steering_range_idx;
      }

      m_rotation_selector.SetData(
        MachDataElementUtil.MakeVListSubDataElement(
          DEVICE_ROTATION_RANGE_ID,
          MachDataElementUtil.CreateControlNodes(m_rotation_range.ToArray()),
          m_steering_range_idx.ToString()));

      yield return m_rotation_selector.Decrement(m_steering_range_idx <= 0);
    }

    /// <summary>
    /// Returns degrees, not the index. At index 2 of {270, 540, 900}, for example, it returns 900.
    /// </summary>
    private int get_steering_range() {
      return m_steering_ranges[m_steering_range_idx];
    }
  }
}
