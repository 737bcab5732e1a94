/*
 * MonoBehaviour base for a screen view that a handler drives through string-named actions. It
 * stays invisible (alpha 0) from Awake until its TransitionOn action runs or a subclass calls
 * show_screen. IMachScreen.Init must run before the message methods, SkipAnimation or animation
 * ticking work, because it creates the animation system and registers TransitionOn and
 * TransitionOff. Subclasses add their own actions in mach_init. Start registers the screen with
 * the window manager and resizes it on PC platforms.
 */
using System.Collections;
using DORNEMEX.UI.UIWorld;
using UnityEngine;

namespace DORNEMEX.UI.MachUI {
	public abstract class AMachScreen : MonoBehaviour, IMachScreen {
		/// <summary>
		/// Set through SetSkipTransitionOff. When true, closing skips the subclass animation but
		/// still makes the profile bar calls and kills animations.
		/// </summary>
		private bool m_skip_transition_off;
		[SerializeField] protected bool m_is_popup;
		[SerializeField] protected bool m_is_silent;
		protected DORNEMEXAnimationSystem m_anim_system;
		protected MessageHandlerRegistry m_msg_handler_registry;

		private CanvasGroup m_canvas_group;
		
		private IEnumerator transition_on()
		{
			// The screen is made visible before the subclass animation starts, so that animation
			// plays on a shown screen.
			m_canvas_group.alpha = 1;
			UIW_UIWorld.StartTransitionOnOfProfileBar(GetComponent<CanvasGroup>());
			yield return mach_transition_on();
			UIW_UIWorld.StopTransitionOnOfProfileBar();
		}
		
		private IEnumerator transition_off()
		{
			UIW_UIWorld.StartTransitionOffOfProfileBar(GetComponent<CanvasGroup>());
			if (!m_skip_transition_off)
			{
				yield return mach_transition_off();
			}
			UIW_UIWorld.StopTransitionOffOfProfileBar();
			// Runs whether or not the off animation ran, so no animation outlives the transition.
			m_anim_system.KillAllAnimations();
		}
		
		protected virtual void mach_init() {}
		protected virtual IEnumerator mach_transition_on() { yield break; }
        protected virtual IEnumerator mach_transition_off() { yield break; }

		void Awake()
		{
			m_canvas_group = GetComponent<CanvasGroup>();
			m_canvas_group.alpha = 0;
		}

		void Start()
		{
			MachUIWindowManager.RegisterScreen(this);
			update_canvas_res();
		}

		private void update_canvas_res()
		{
			// On Steam or Windows the root RectTransform is forced to 1920 by 1080; other
			// platforms keep the authored size.
			var resize_delta = new Vector2(1920, 1080);
			var rect_transform = GetComponent<RectTransform>();
			if (is_pc() && rect_transform.sizeDelta != resize_delta)
			{
				rect_transform.sizeDelta = resize_delta;
			}
		}
		
		private bool is_pc()
		{
			var platform_type = PlatformProxy.platformFeatures.GetPlatformType();
			return platform_type.platform == PlatformType.Platform.STEAM || platform_type.platform == PlatformType.Platform.WINDOWS;
		}

		protected void show_screen()
		{
			m_canvas_group.alpha = 1;
		}

		// Update is called once per frame
		void Update()
		{
			// This is null until IMachScreen.Init runs, so frames before that are skipped.
			if (m_anim_system != null)
			{
				m_anim_system.AnimationUpdate();
			}
		}
		
        void IMachScreen.Init()
        {
            m_anim_system = new DORNEMEXAnimationSystem();
            m_msg_handler_registry = new MessageHandlerRegistry();

            // The handler base calls these coroutine actions by these exact names from its default
            // transitions.
            m_msg_handler_registry.RegisterAction("TransitionOn", transition_on);
            m_msg_handler_registry.RegisterAction("TransitionOff", transition_off);

            // Runs after the registry exists, so subclass overrides can register more actions.
            mach_init();
        }

        void IMachScreen.DoImmediateAction(string name) { m_msg_handler_registry.DoImmediateAction(name); }
        void IMachScreen.DoImmediateAction<T>(string name, T t) { m_msg_handler_registry.DoImmediateAction(name, t); }

        IEnumerator IMachScreen.DoAction(string name) { yield return m_msg_handler_registry.DoAction(name); }
        IEnumerator IMachScreen.DoAction<T>(string name, T t) { yield return m_msg_handler_registry.DoAction(name, t); }

        TResult IMachScreen.GetValue<TResult>(string name) { return m_msg_handler_registry.GetValue<TResult>(name); }
        TResult IMachScreen.GetValue<T, TResult>(string name, T t)  { return m_msg_handler_registry.GetValue<T, TResult>(name, t); }

        bool IMachScreen.SkipAnimation()
        {
            return m_anim_system.PressSkipButton();
        }
        void IMachScreen.SetSkipTransitionOff(bool skip_transition_off)
        {
            m_skip_transition_off = skip_transition_off;
        }
	    GameObject IMachScreen.GetGameObject()
	    {
	        return gameObject;
	    }

	    bool IMachScreen.IsPopup()
	    {
	        return m_is_popup;
	    }

	    bool IMachScreen.IsSilent()
	    {
	        return m_is_silent;
	    }
	}
}
