/*
 * Provides a basic title, body and two-button prompt screen, along with its handler. The handler
 * passes its texts to the screen through the named immediate actions that the screen registers in
 * mach_init, then waits for accept or cancel and returns which one was pressed. ButtonParams
 * carries a button's text and visibility. Common_MachBasicUtil looks up the persona of the first
 * selected driver.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;

using DORNEMEX.GameState;
using static DORNEMEX.GameState.TrackSettings;


namespace DORNEMEX.UI.Screens.Common_MachBasicScreen
{
  //========================= structs
  public struct ButtonParams
  {
    /// <summary>
    /// A null text hides the button and stores an empty string. Any non-null text, even an empty
    /// one, leaves the button visible.
    /// </summary>
    public ButtonParams(string _text)
    {
      if (_text != null)
      {
        text = _text;
        is_visible = true;
      }
      else
      {
        text = string.Empty;
        is_visible = false;
      }
    }

    public string text;
    public bool is_visible;
  }

  //========================= utility class
  public static class Common_MachBasicUtil
  {
    /// <summary>
    /// Uses element 0 of the selected drivers, so at least one driver must be selected. Its base
    /// persona id is then looked up in the league persona list.
    /// </summary>
    public static IPersona GetDefaultDriver()
    {
      PersonaId base_persona_id = GSProxy.gameState.GetSelectedDrivers()[0].base_persona_id;
      IPersona persona = GameDataManager.GetLeagueData().personaList.GetById(base_persona_id);
      return persona;
    }
  }

  //========================= mach screen
  public class Common_MachBasicScreen : AMachScreen
  {
    /// <summary>
    /// Serialized references that must be assigned on the screen object, because the setters use
    /// them without checks.
    /// </summary>
    [SerializeField] private Text m_title_bar_text;
    [SerializeField] private Text m_body_text;
    [SerializeField] private MUI_ButtonPrompt m_cancel_button;
    [SerializeField] private MUI_ButtonPrompt m_accept_button;

    [SerializeField] private Animator m_anim;
    private const string ANIM_TRANSITION_ON = "TransitionOn";
    private const string ANIM_TRANSITION_OFF = "TransitionOff";

    private void set_title(string title_text)
    {
      m_title_bar_text.text = title_text;
    }

    private void set_body(string body_text)
    {
      m_body_text.text = body_text;
    }

    private void set_cancel_button(ButtonParams button_params)
    {
      m_cancel_button.SetButtonPromptText(button_params.text);
      m_cancel_button.SetHidden(button_params.is_visible == false);
    }

    private void set_accept_button(ButtonParams button_params)
    {
      m_accept_button.SetButtonPromptText(button_params.text);
      m_accept_button.SetHidden(button_params.is_visible == false);
    }

    /// <summary>
    /// Handlers drive this screen only by these four action names, so the strings must match the
    /// ones the handlers send.
    /// </summary>
    protected override void mach_init()
    {
      m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);
      m_msg_handler_registry.RegisterImmediateAction<string>("SetBody", set_body);
      m_msg_handler_registry.RegisterImmediateAction<ButtonParams>("SetCancel", set_cancel_button);
      m_msg_handler_registry.RegisterImmediateAction<ButtonParams>("SetAccept", set_accept_button);
    }

    /// <summary>
    /// Both transitions play the animator state named by their constant through the shared
    /// animation system.
    /// </summary>
    protected override IEnumerator mach_transition_on()
    {
      DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON);
      yield return m_anim_system.PlayTransition(transition_on, false);
    }

    protected override IEnumerator mach_transition_off()
    {
      DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF);
      yield return m_anim_system.PlayTransition(transition_off, false);
    }
  }

  //========================= return value
  public class Common_MachBasicScreenReturn : HandlerReturn
  {
    public Common_MachBasicScreenReturn(HandlerAction action_to_exit) : base(action_to_exit)
    {
    }

    /// <summary>
    /// True only when the handler exits through accept.
    /// </summary>
    public bool accept;
  }

  //========================= handler
  public class Common_MachBasicScreenHandler : AMachScreenHandler<Common_MachBasicScreenReturn>
  {
    private string m_title = string.Empty;
    private string m_body = string.Empty;
    /// <summary>
    /// Left null, these hide the matching button through ButtonParams.
    /// </summary>
    private string m_cancel_text;
    private string m_accept_text;
    private bool m_should_exit = false;

    /// <summary>
    /// The screen is found by the full type name of Common_MachBasicScreen, and the handler enters
    /// with HA_PRESENT.
    /// </summary>
    public Common_MachBasicScreenHandler(string title, string body, string back_text, string accept_text) : base(typeof(Common_MachBasicScreen).ToString(), HandlerAction.HA_PRESENT)
    {
      m_title = title;
      m_body = body;
      m_cancel_text = back_text;
      m_accept_text = accept_text;
    }

    protected override IEnumerator mach_transition_on()
    {
      //init
      m_screen.DoImmediateAction("SetTitle", m_title);
      m_screen.DoImmediateAction("SetBody", m_body);
      m_screen.DoImmediateAction("SetCancel", new ButtonParams(m_cancel_text));
      m_screen.DoImmediateAction("SetAccept", new ButtonParams(m_accept_text));

      yield return base.mach_transition_on();
    }

    /// <summary>
    /// Waits a frame at a time until accept or cancel is pressed. Accept returns HA_ACCEPT with
    /// accept true, cancel returns HA_BACK with accept false, and input is cleared before either
    /// exit.
    /// </summary>
    protected override IEnumerator mach_update()
    {
      while (m_should_exit == false)
      {
        if (m_input_state.ACCEPT_BTN == true)
        {
          ClearInput();
          Common_MachBasicScreenReturn return_value = new Common_MachBasicScreenReturn(HandlerAction.HA_ACCEPT);
          return_value.accept = true;
          SetReturnValue(return_value);
          m_should_exit = true;
        }
        else if (m_input_state.CANCEL_BTN == true)
        {
          ClearInput();
          Common_MachBasicScreenReturn return_value = new Common_MachBasicScreenReturn(HandlerAction.HA_BACK);
          return_value.accept = false;
          SetReturnValue(return_value);
          m_should_exit = true;
        }
        else
        {
          yield return null;
        }
      }
    }

    /// <summary>
    /// The forced-exit value, with accept left false.
    /// </summary>
    public override Common_MachBasicScreenReturn GetExitValue()
    {
      return new Common_MachBasicScreenReturn(HandlerAction.HA_EXIT);
    }
  }
}
