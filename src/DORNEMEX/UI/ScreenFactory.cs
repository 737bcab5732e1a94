using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace DORNEMEX.UI
{
   /// <summary>
   /// This is the entry point class for the user interface screen system. Use this class to obtain references to Screens from other code.
   /// </summary>
   /// <remarks>This class uses the Unity3d SceneManagement system to handle the swapping in and out of Screen Prefabs. 
   /// <see cref="AScreen"/> is the base class for Screen prefabs. 
   /// It is important to understand how Screen Prefabs delete and instantiate themselves to allow the Screen management systems to 
   /// function seamlessly during screen swaps. 
   /// <see cref="ScreenMessageBus"/> is the main class Screen prefabs use to communicate with their controlling code. 
   /// <para>
   /// More detail on the implementation of this class than is needed to use it is contained in <see cref="RegisterScreen"/>, and <see cref="DestroyScreen"/>.
   /// </para>
   /// </remarks>
   public class ScreenFactory : Singleton<ScreenFactory>
   {

      /// <summary>
      /// Constant false, so every IsVerbose() branch is compiled but never entered; the empty
      /// verbose blocks have no effect on behaviour.
      /// </summary>
      const bool VERBOSE = false;
      static bool IsVerbose() => VERBOSE;

      //These are the paths built into Unity SceneManagement/AssetBundle that will be loaded
      //by this system.
      private const string TEST_SCREEN_PATH = "TestScreen";
      /// <summary>
      /// Must equal the fully qualified type name, because do_destroy_cort looks the scene path up
      /// with GetType().ToString() of the screen.
      /// </summary>
      private const string TEST_SCREEN_TYPE = "DORNEMEX.UI.TestScreen";

      //this allows us to use the string names for screen types and look up the string name of their prefabs from the same dictionary.
      private Dictionary<string, string> m_screen_map = new Dictionary<string, string>
      {
         {TEST_SCREEN_TYPE, TEST_SCREEN_PATH},
         {"DORNEMEX.UI.Screens.Common_Demo.Common_Demo", "Common_Demo"},
      };

      //when this is true we block the get screen acquisition coroutine
      private bool m_new_screen_registered = false;

      /// <summary>
      /// One entry per live or dying screen; the same node object moves from the stack to the
      /// pending-destroy list, so counter changes made there persist.
      /// </summary>
      private class ScreenNode
      {
         //This is the handler script attached to the currently active Screen Prefab
         public AScreen screen;

         //This is the game object of the currently active Screen Prefab
         public GameObject gameObject;

         //When Screens are removed from this system they must supply a fence that lets us know
         //when the Scene Prefab can live no longer
         public int delay_destroy = 1;
      }

      //This is where we store an ordered list of the screens that are currently active. AKA the screen stack
      //The handler for the top object will receive messages from the calling code.
      private Stack<ScreenNode> m_screen_stack = new Stack<ScreenNode>();

      //A list of Scene Prefabs that have been removed from the system and are waiting to be deleted.
      //We need to remove these screens from the system as coroutines may still be running on them from the
      //current frame. If we do not remove them from the screen stack coroutines from the current frame may
      //begin operating on a screen prefab that has since been deleted. Meanwhile the controlling screen code
      //might be responding to messages from the screen that also have not flowed his far up the screen.
      //
      //Once deleted from all threads associated with the screen, and after a delay to allow messages to sort
      //out, the screen will be removed and unloaded from Unity.
      private List<ScreenNode> m_pending_destroy_screens = new List<ScreenNode>();

      //Looks up the scene name for a screen type, falling back to the test screen when the type is unknown.
      private string get_path_for_screen( string screen_type )
      {
         // An unknown screen type silently loads the test scene instead of failing.
         string path = TEST_SCREEN_PATH;
         if (m_screen_map.ContainsKey(screen_type))
         {
            path = m_screen_map[screen_type];
         }
         return path;
      }

      //This coroutine is the go between for the calling code and the Screen Prefab Scene loading mechanism we've chosen.
      //We pause execution of the calling code until the next screen has been registered with the system.
      //<see cref="RegisterScreen" />
      private IEnumerator do_get_screen( string screen_type )
      {
         //We need to make a note of the screen that was running. Nothing will happen to this screen, at least not right away.
         ScreenNode old_top = null;
         if (m_screen_stack.Count > 0)
         {
            old_top = m_screen_stack.Peek();
         }
         //figure out the path name of the asset bundle based on the screen type...
         string path = get_path_for_screen(screen_type);
         // Additive load keeps the current screen scenes loaded; the new scene's screen is
         // expected to call RegisterScreen once it is ready.
         yield return SceneManager.LoadSceneAsync(path,LoadSceneMode.Additive);
         //this spins until the screen is added into the system. At that point new screen is added to the top of the screen stack.
         while (!m_new_screen_registered)
            yield return null;

         //We should now have a new screen at the top.
         AScreen ret = m_screen_stack.Peek().gameObject.GetComponent<AScreen>();
         // Reset before returning so the next GetScreen waits for its own registration rather than
         // seeing this one.
         m_new_screen_registered = false;
         yield return ret;
      }

      //This method tags the Screen Prefab as not worthy. It is removed from the active screen list,
      //and will be scheduled to have its message bus and coroutines removed and have Unity delete its game object.
      private void prep_for_destruction( GameObject screenRoot )
      {
         // Always removes the top of the stack, not necessarily screenRoot; callers must only prep
         // the screen that is currently on top. An empty stack throws.
         ScreenNode node = m_screen_stack.Pop();
         if (m_screen_stack.Count > 0)
         {
            ScreenNode peek = m_screen_stack.Peek();
            // Only a popup added a suppressor to the screen below it in RegisterScreen, so only a
            // popup removes one here, keyed by the same GameObject name.
            if (peek != null && is_popup_screen(node.gameObject))
            {
               peek.gameObject.GetComponent<AScreen>().RemoveInputSuppressor(node.gameObject.name);
            }
         }
         // The node is kept alive here until its delay counter falls to zero and destroy_screen
         // has started its coroutine.
         m_pending_destroy_screens.Add(node);
      }

      private bool is_popup_screen( GameObject go )
      {
         AScreen s = go.GetComponent<AScreen>();
         if (s != null && s.isPopup)
         {
            return true;
         }
         return false;
      }

      //this is used to find the screen handler on the screen if we have cleared it from the stack and it is pending deletion already.
      private ScreenNode find_node_in_pending_destroy_list( AScreen screen )
      {
         GameObject go = screen.gameObject;
         for (int i = 0; i < m_pending_destroy_screens.Count; i++)
         {
            if (ReferenceEquals(m_pending_destroy_screens[i].gameObject,go))
            {
               return m_pending_destroy_screens[i];
            }
         }
         return null;
      }

      //These two are used by individual screens to make a you game design decision about how long to wait.
      //When a screen is about to be destroyed there may be animations or transitions the screen wants to complete. 
      //It will ask the ScreenFactory to delay destruction until a time when it reports it, itself, is ready.
      //<see cref="PushScreenDestructionDelay" />
      //<see cref="PopScreenDestructionDelay" />
      private void pop_destruction_delay( AScreen screen )
      {
         // Screens still on the stack are not in this list, so push and pop calls made before
         // PrepScreenForDestruction are ignored.
         ScreenNode node = find_node_in_pending_destroy_list(screen);
         if (node != null)
         {
            node.delay_destroy--;
         }
         if (IsVerbose())
         {
         }
      }
      private void push_destruction_delay( AScreen screen )
      {
         ScreenNode node = find_node_in_pending_destroy_list(screen);
         if (node != null)
         {
            node.delay_destroy++;
         }
         if (IsVerbose())
         {
         }
      }

      //This one just applies to all screens that are currently pending destruction.
      private void pop_delay_from_all_pending_destruction_screens()
      {
         if (IsVerbose())
         {
            for (int i = 0; i < m_pending_destroy_screens.Count; i++)
            {
            }
         }
         for (int i = 0; i < m_pending_destroy_screens.Count; i++)
         {
            // Counters are not clamped and can go below zero; do_destroy_cort treats any value of
            // zero or less as ready.
            m_pending_destroy_screens[i].delay_destroy--;
            if (IsVerbose())
            {
               if (m_pending_destroy_screens[i].delay_destroy < 0)
               {
               }
            }
         }
      }

      //This is the coroutine started by destroy_screen, it waits until the destruction delay has
      //had a chance to pass and clear before calling the unity unload functions.
      IEnumerator do_destroy_cort( ScreenNode node )
      {
         if (IsVerbose())
         {
         }
         // Polls once per frame. Normal screens start at 1 and need one pop, for example from the
         // next RegisterScreen; popups start at 0 and can go at once.
         while (node.delay_destroy > 0)
         {
            yield return null;
         }

         if (IsVerbose())
         {
         }

         // Reads node.screen before the GameObject is destroyed, because the component is unusable
         // afterwards.
         string path = get_path_for_screen(node.screen.GetType().ToString());
         m_pending_destroy_screens.Remove(node);
         GameObject.Destroy(node.gameObject);
         // The scene name comes from the type map, so two loaded screens of the same type share
         // one scene name.
         SceneManager.UnloadSceneAsync(path);
      }

      //This method is responsible for determining when the Scene Prefab has had a moment to finish its work since
      //we ripped it out of the active screen system. Once it has reached that state we delete its game object
      //and ask Unity to unload the scene.
      private void destroy_screen( ref AScreen screen )
      {
         GameObject go = screen.gameObject;
         bool found = false;
         if (IsVerbose())
         {
         }
         // If the screen was never prepped for destruction it is not found here, nothing is
         // destroyed, and the caller's reference is still nulled.
         for (int i = 0; i < m_pending_destroy_screens.Count; i++)
         {
            if (ReferenceEquals(m_pending_destroy_screens[i].gameObject,go))
            {
               if (IsVerbose())
               {
               }
               DORNEMEXCoroutine<int>.Start("ScreenFactory.destroy_cort", do_destroy_cort(m_pending_destroy_screens[i]));
               found = true;
               break;
            }
            if (IsVerbose())
            {
            }
         }

         // Clears the caller's field through ref so it cannot touch the screen after teardown has
         // been scheduled.
         screen = null;
      }


      // PUBLIC STATIC INTERFACE
      //
      //This is the method that will be called by the Flow Control system. Note that we will receive the name 
      //of the screen to load, NOT a reference to any actual object. This is important since we will be constantly
      //loading and unloading screen prefabs. When the screen is deleted the reference will be invalid. We invoke
      //this coroutine to block the Flow Control process until we have completed the screen activation. When this
      //coroutine completes the Flow Control system will have a reference to the ScreenMessageBus and can communicate
      //with the GUI...THANG.
      //
      //<param name="screen_type">Screens are specified as Namespace qualified strings. "DORNEMEX.UI.Screens.Landing_Page.Landing_Page"</param>
      public static DORNEMEXCoroutine<AScreen> GetScreen( string screen_type )
      {
         // Only one acquisition can be in flight, because the single m_new_screen_registered flag
         // is shared by every do_get_screen.
         return DORNEMEXCoroutine<AScreen>.Start("ScreenFactory", Instance.do_get_screen(screen_type));
      }

      //This is the method called by a screen prefab once its ScreenMessageBus is ready to accept wiring.
      //We are currently loading the next screen via the do_get_screen coroutine. That method will be 
      //halted at the point where it looks for the m_new_screen_registered to become true.
      //
      //<param name="screenRoot">The screenRoot.GetComponent() statement should return a reference to your screen</param>
      public void RegisterScreen( GameObject screenRoot )
      {
         if (IsVerbose())
         {
         }
         bool is_popup = is_popup_screen(screenRoot);
         ScreenNode info = new ScreenNode();
         // Popups need no extra pop before teardown, so their counter starts at zero instead of 1.
         if (is_popup) info.delay_destroy = 0;
         if (is_popup && m_screen_stack.Count > 0)
         {
            ScreenNode peek = m_screen_stack.Peek();
            if (peek != null)
            {
               // The screen underneath ignores input while this popup is open; it is undone in
               // prep_for_destruction using the same name.
               peek.gameObject.GetComponent<AScreen>().AddInputSuppressor(screenRoot.name);
            }
         }

         info.gameObject = screenRoot;
         info.screen = screenRoot.GetComponent<AScreen>();
         m_screen_stack.Push(info);
         // Set after the push, so do_get_screen's Peek finds this node once it resumes.
         m_new_screen_registered = true;

         if (m_attach_point != null)
         {
            if (is_popup)
            {
               CanvasScaler cs = screenRoot.transform.GetComponent<CanvasScaler>();
               cs.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

               //sort fix for popups
               Canvas canvas = screenRoot.transform.GetComponent<Canvas>();
               // Gives popups a higher canvas sort order so they draw over full screens.
               canvas.sortingOrder = 20;

               screenRoot.transform.SetParent(m_attach_point.GetPopupAttachPoint().transform);
            }
            else
            {
               CanvasScaler cs = screenRoot.transform.GetComponent<CanvasScaler>();
               cs.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
               screenRoot.transform.SetParent(m_attach_point.GetScreenAttachPoint().transform);
            }
         }

         // Registering a new screen releases one delay from every screen awaiting teardown, which
         // frees normal screens that still hold their initial count of 1.
         pop_delay_from_all_pending_destruction_screens();
         MachUIWindowManager.StartTransitionOffs();
      }

      //This is the method called by a screen that no longer needs to be part of the active screen wall. It has
      //tagged itself for destruction and will be destroyed once the system decides it is ready.
      public static void PrepScreenForDestruction( AScreen screen )
      {
         if (IsVerbose())
         {
         }
         Instance.prep_for_destruction(screen.gameObject);
      }

      //This is the method a Screen uses to request that destruction be delayed. 
      public static void PushScreenDestructionDelay( AScreen screen )
      {
         if (IsVerbose())
         {
         }
         Instance.push_destruction_delay(screen);
      }


      //This method is used to remove delay requests.
      public static void PopScreenDestructionDelay( AScreen screen )
      {
         if (IsVerbose())
         {
         }
         Instance.pop_destruction_delay(screen);
      }

      //This is holy utter garbage, and we should stop doing it...right NOW
      public static void PopFromAllDestructionDelays()
      {
         Instance.pop_delay_from_all_pending_destruction_screens();
      }

      //This is the method the Flow Control system uses to block screen acquisition while there are Screens still pending destruction


      public static bool ScreensArePendingDestruction()
      {
         // Stays true while any node waits on its delay counter or on the one-frame gap before its
         // coroutine removes it.
         return (Instance.m_pending_destroy_screens.Count > 0);
      }


      //This is the method called by the MonoBehaviour class DestroyScreen, which will be performed
      //within the context of a Screen Prefab Scene which we are about to remove. The MonoBehaviour for the scene
      //will have requested to be deleted and we will pass the request to unload the scene. Generally cleanup of the
      //MonoBehaviours running the screen are performed by the ScreenFactory reacting to the removal of them here...
      public static void DestroyScreen( ref AScreen screen )
      {
         Instance.destroy_screen(ref screen);
      }

      //This is the method used by MachAppli to inform the ScreenFactory how to make our GUIs appear on the 
      //MachCanvas game object.
      public static void SetUIAttachPoint( IUIAttachPoint atp )
      {
         Instance.m_attach_point = atp;
      }

      private IUIAttachPoint m_attach_point;
   }

}
