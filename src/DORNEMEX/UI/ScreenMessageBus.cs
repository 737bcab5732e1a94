using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.UI {

    /// <summary>
    /// This is the base class that is used for serializing and delivering messages between the Screen prefab an other code.
    /// </summary>
    /// 
    /// <remarks>
    /// The standard operating procedure for establishing a message exchange with a screen prefab is to inherit from one
    /// of the two main message bus base classes provided. ScreenCommand is the class you use for making requests of 
    /// the screen. ScreenNotification is used by the screen to inform other code of some event the screen has 
    /// encountered. Here is an example using a simple pair of messages.
    /// <para>
    /// This first code sample (AScreenExampleMessage.cs) is an example of creating a pair of messages that can be used 
    /// in structuring the exchange of messages between code and a screen. In this sample a RequestPurchaseCommand 
    /// and a NotifyPurchaseShopEventNotification are defined.
    /// </para>
    /// <code source="AScreenExampleMessage.cs">
    ///
    /// public class RequestPurchaseCommand : ScreenCommand
    /// {
    ///     public readonly string item_id;
    ///     public readonly string price;
    ///     public readonly long cash_cost;
    ///     
    ///     public RequestPurchaseCommand( string _item_id, string _price, long _cash_cost )
    ///     {
    ///         item_id = _item_id;
    ///         price = _price;
    ///         cash_cost = _cash_cost;
    ///     }
    /// }
    /// 
    /// public class NotifyPurchaseShopEventNotification : ScreenNotification
    /// {
    ///     public readonly string shop_event_id;
    ///     public readonly string item_id;
    /// 
    ///     public NotifyPurchaseShopEventNotification( string _shop_event_id, string _item_id)
    ///     {
    ///         shop_event_id = _shop_event_id;
    ///         item_id = _item_id;
    ///     }
    /// }
    /// 
    /// </code>
    /// 
    /// This second code sample (ExampleScreenCommandsSender.cs) shows how to use the messages. 
    /// 
    /// <code source="ExampleScreenCommandsSender.cs">
    /// public class SomeExampleCommandSendingClass : MonoBehaviour
    /// {
    ///     IScreenHandlerChannel m_screen_messager = null;
    ///     string shop_screen_type = "DORNEMEX.UI.Screens.Shop.Shop";
    /// 
    ///     IEnumerator Start()
    ///     {
    ///         //
    ///         //Using the function <see cref="ScreenMessageBus.CreateConnectionToScreen"/> reaches out to the 
    ///         //screen to make the connection between our message delivery routes and the screen.
    ///         DORNEMEXCoroutine<IScreenHandlerChannel> check_in = ScreenMessageBus.CreateConnectionToScreen(shop_screen_type);
    ///         yield return check_in.theCoroutine;
    ///         
    ///         m_screen_messager = check_in.returnValue;
    ///         
    ///         //
    ///         //This method call is the simple form of command send with the screen. The receiving screen
    ///         //will process the command at some point in the the near future.
    ///         m_screen_messager.QueueCommand(new RequestPurchaseCommand("12345", "$24.99", 0L));
    ///         
    ///         //
    ///         //This method call we pause the calling code until the screen has processed the pushed command.
    ///         yield return StartCoroutine(m_screen_messager.QueueCommandAndWait(new ScreenCommandUpdateSuperCoins(100L)));
    ///     }
    /// }
    /// 
    /// </code>
    /// 
    /// Commands travel from the code into the screen, and notifications travel back from the screen to whatever is wired up.
    /// </remarks>


   #region ScreenMessage classes
   public abstract class AScreenMessage
   {
      private readonly string m_name;

      /// <summary>
      /// Using this constructor will set the messageName property to the name of the class.
      /// </summary>
      public AScreenMessage()
      {
         // For example, a RequestPurchaseCommand declared in namespace X is named
         // "X.RequestPurchaseCommand".
         m_name = this.GetType().ToString();
      }
      /// <summary>
      /// Provide a message string name to the base message class.
      /// </summary>
        public AScreenMessage(string name)
        {
            m_name = name;
        }

        /// <summary>
        /// This is the message string name. Best practice is to populate it with the namespace + class name the message represents, but you are not
        /// required to do so. This name is to allow the screen to process different messages descending from common base types.
        /// </summary>
        public string messageName { get { return m_name; } }
    }

   /// <summary>
   /// This is the base notification type. Screens use this to communicate with other code.
   /// </summary>
   /// <see cref="AScreenMessage"/>
   /// <see cref="ScreenCommand"/>
   public class ScreenNotification : AScreenMessage
   {
      /// <summary>
      /// Using this constructor will set the messageName property to the name of the class.
      /// </summary>
      /// <see cref="AScreenMessage.AScreenMessage()"/>
      public ScreenNotification() : base() { }

      /// <summary>
      /// Provide a message string name to the base message class.
      /// <see cref="AScreenMessage.AScreenMessage(string)"/>
      /// </summary>
      public ScreenNotification( string name ) : base(name) { }
   }
   
   /// <summary>
   /// This is the base command type. Code uses this to make requests of a screen.
   /// </summary>
   /// <see cref="AScreenMessage"/>
   /// <see cref="ScreenNotification"/>
    public class ScreenCommand : AScreenMessage
   {
      /// <summary>
      /// Using this constructor will set the messageName property to the name of the class.
      /// </summary>
      /// <see cref="AScreenMessage.AScreenMessage()"/>
      public ScreenCommand() : base() { }

      /// <summary>
      /// Provide a message string name to the base message class.
      /// <see cref="AScreenMessage.AScreenMessage(string)"/>
      /// </summary>
      public ScreenCommand( string name ) : base(name) { }
    }
    #endregion


    #region message bus
    /// <summary>
    /// This is the main class used to handle messaging between code and a Screen prefab instance.
    /// </summary>
    public class ScreenMessageBus : IScreenChannel, IScreenHandlerChannel, IDisposable
   {
       const bool VERBOSE = false;
       static bool IsVerbose() => VERBOSE;
       bool m_is_alive;
       AScreen m_screen;
       bool m_can_accept_notifications = true;

      //The "message queue" objects below are for controlling the message pipeline, this is buffering notifications and
      //commands so messages sent during a frame render are not processed internally or externally until the Update from
      //unity has completed.
      class MessageQueue<T> where T : AScreenMessage
      {
         public readonly string name;
          LinkedList<T> m_list = new LinkedList<T>();

          public MessageQueue(string _name)
          {
              name = _name;
          }

          public bool wasHandled
          {
              get;
              private set;
          }

          public int Count()
          {
              return m_list.Count;
          }
          
          public void SetDirty()
          {
              wasHandled = false;
          }

         public void Add( T m )
         {
            m_list.AddLast(m);
         }

         //will return null if queue is empty
         public T Take()
         {
            if (m_list.Count > 0)
            {
               T val = m_list.First.Value;
               m_list.RemoveFirst();
               return val;
            }

            // wasHandled becomes true only when Take is called on an empty queue, so a consumer
            // must drain the queue until it gets null to release any waiting sender.
            wasHandled = true;
            return null;
         }

         //return but do not take from the list
         //will return null if queue is empty
         public T Peek()
         {
            if (m_list.Count > 0)
            {
               T val = m_list.First.Value;
               return val;
            }
            return null;
         }
      }

      //This is a null command type to allow message types to be inferred when nothing is going out
      class UnusedCommandType : ScreenCommand { public UnusedCommandType() : base() { } }


      //This queue(pair) is a double buffer, you can shove messages in either queue, and theoretically they should move through in order.
      //however this is the way we control the updates to screen. The internal and external queues are flipped at a gui rebuild
      MessageQueue<ScreenCommand> m_active_com_queue = new MessageQueue<ScreenCommand>("cmd_1");
      /// <summary>
      /// Commands are added to the pending queue and read from the active queue; send_commands
      /// swaps the two.
      /// </summary>
      MessageQueue<ScreenCommand> m_pending_com_queue = new MessageQueue<ScreenCommand>("cmd_2");

      //This one runs opposite the double buffer above. Notifications are flipped at gui rebuild also.
      MessageQueue<ScreenNotification> m_active_not_queue = new MessageQueue<ScreenNotification>("not_1");
      /// <summary>
      /// Notifications are added to the pending queue, and the consumer reads the active one after
      /// SendQueuedNotifications swaps them.
      /// </summary>
      MessageQueue<ScreenNotification> m_pending_not_queue = new MessageQueue<ScreenNotification>("not_2");

      //This swaps the buffers above. it is a straight flip between two variables, nothing is moving around
      void flip_buffers<T>( ref MessageQueue<T> a, ref MessageQueue<T> b ) where T : AScreenMessage
      {
         // Only references are swapped, so the ref parameters must be the fields themselves, or
         // the swap is lost.
         MessageQueue<T> swapper = a;
         a = b;
         b = swapper;
      }

      //This is the coroutine for the command messaging
      IEnumerator send_commands()
      {
         // After the swap, the commands queued so far become readable by the screen, and the old
         // active queue becomes the new pending one for later commands.
         flip_buffers(ref m_active_com_queue, ref m_pending_com_queue);
         // Without resetting the flag, a previously drained queue would end the wait at once.
         m_active_com_queue.SetDirty();
         //the sender blocks until the screen has had a chance to handle the queued commands
         while (!m_active_com_queue.wasHandled)
         {
             if( IsVerbose() ) { }
             yield return null;
         }
      }

      //this happens when its flip time
      void send_notifications()
      {
        // Swaps only after the consumer has drained the active queue, so unread notifications are
        // never pushed aside by newer ones.
        if ( m_active_not_queue.wasHandled )
        {
           flip_buffers(ref m_active_not_queue, ref m_pending_not_queue);
           m_active_not_queue.SetDirty();
        }
        if ( IsVerbose() )
        {
        }
      }

      //This is for putting commands into the queue
      void queue_command( ScreenCommand command )
      {
         m_pending_com_queue.Add(command); //queue
      }

      //This coroutine is started by the static connect method when it is told by the calling code it
      //needs to create a message pair for a screen.
      static IEnumerator create_screen_bus( string screen_type )
      {
         //Go through Screen Factory to get the actual screen
         DORNEMEXCoroutine<AScreen> cort = ScreenFactory.GetScreen(screen_type);
         yield return cort.theCoroutine;

         // The constructor already wires the bus into the screen; the second SetMessageBusChannel
         // call repeats that.
         ScreenMessageBus bus = new ScreenMessageBus(cort.returnValue);

         //Wire bus to screen for return messaging
         bus.m_screen.SetMessageBusChannel(bus);
         yield return bus;
      }

      public ScreenMessageBus( AScreen screen )
      {
         m_screen = screen;
         m_is_alive = true;

         screen.SetMessageBusChannel(this);
      }

      /// <summary>
      /// Finalizer path passes true, which only drops the screen reference and does not call into
      /// Unity from the finalizer thread.
      /// </summary>
      ~ScreenMessageBus()
      {
         Dispose(true);
      }


        /// <summary>
        /// This is the method called to establish a connection between code and a specific Screen type.
        /// </summary>
        /// <param name="screen_type">
        /// This is the screen to make a connect with
        /// it is is an actual instance of a screen, use the type name of the class.
        /// </param>
        /// <example>
        /// An example of using this call with a screen named  Common_Demo
        /// <code>
        ///     String screen_name = "DORNEMEX.UI.Screens.Common_Demo.Common_Demo";
        ///     DORNEMEXCoroutine<IScreenHandlerChannel> cort = ScreenMessageBus.CreateConnectionToScreen(screen_name);
        ///    yield return cort.theCoroutine;
        ///     IScreenHandlerChannel messageBus = cort.returnValue;
        /// </code>
        /// </example>
        public static DORNEMEXCoroutine<IScreenHandlerChannel> CreateConnectionToScreen( string screen_type )
      {
            return DORNEMEXCoroutine<IScreenHandlerChannel>.Start("CreateConnectionToScreen", create_screen_bus(screen_type));
      }

      #region Code as controller/sender channel functions
      void IScreenHandlerChannel.QueueCommand( ScreenCommand command )
      {
         if (m_is_alive)
         {
            queue_command(command);
         }
      }

        IEnumerator IScreenHandlerChannel.QueueCommandAndWait( ScreenCommand command )
      {
         if (m_is_alive)
         {
            queue_command(command);
            // Waits until the screen has drained the active command queue, which includes this
            // command together with any commands queued earlier.
            DORNEMEXCoroutine<UnusedCommandType> cort = DORNEMEXCoroutine<UnusedCommandType>.Start("SendQueuedCommands", send_commands());
            yield return cort.theCoroutine;
         }
      }

        IEnumerator IScreenHandlerChannel.SendQueuedCommands()
      {
         if (m_is_alive)
         {
            DORNEMEXCoroutine<UnusedCommandType> cort = DORNEMEXCoroutine<UnusedCommandType>.Start("SendQueuedCommands", send_commands());
            yield return cort.theCoroutine;
         }
      }

        ScreenNotification IScreenHandlerChannel.TakeNextNotification()
      {
         return m_active_not_queue.Take();
      }

        void IScreenHandlerChannel.SetCanAcceptNotifications(bool can_accept_notifications)
        {
            m_can_accept_notifications = can_accept_notifications;
        }
        #endregion

        #region Screen as receiver/sender channel functions
        void IScreenChannel.QueueNotification( ScreenNotification notification )
        {
            // Accepts a notification only when both queues are empty, so at most one notification
            // is in flight and later ones are dropped, not queued.
            if (m_is_alive && m_can_accept_notifications && m_pending_not_queue.Count() == 0 && m_active_not_queue.Count() == 0)
          {
               //if queue is still waiting for some code to consume a message the following queue requests will be ignored!
            m_pending_not_queue.Add(notification); //queue
          }
        }
      void IScreenChannel.SendQueuedNotifications()
      {
         if (m_is_alive) send_notifications();
      }

        ScreenCommand IScreenChannel.TakeNextCommand()
      {
         return m_active_com_queue.Take();
      }
      #endregion


      #region IDisposable
      //IDisposable
      public void Dispose()
      {
          if ( IsVerbose() ) { }
         Dispose(false);
         // Dispose(false) already tore the screen down, so the finalizer would only repeat the
         // work.
         GC.SuppressFinalize(this);
      }

      protected virtual void Dispose( bool on_finalize )
      {
         if (!on_finalize)
         {
            if( IsVerbose() ) { }
            // Needs the screen to already be prepped for destruction, or ScreenFactory finds no
            // pending node and only the reference is nulled.
            ScreenFactory.DestroyScreen(ref m_screen);
            m_is_alive = false;
         }
         else
         {
            m_screen = null;
         }
      }
      #endregion
   }
   #endregion

   public class UISceneManager : Singleton<UISceneManager>
   {
      class SceneNode
      {
         public string name;
         public GameObject go;
      }

      public class SceneHandle
      {
         /// <summary>
         /// Holds the node as an object so callers cannot reach the SceneNode; get_node casts it
         /// back and throws if the handle holds a different type.
         /// </summary>
         readonly object _n;

         public SceneHandle( object n )
         {
            _n = n;
         }

         public object n { get { return _n; } }
      }


      List<SceneNode> m_scenes = new List<SceneNode>();

      /// <summary>
      /// The call is removed at compile time unless the VERBOSE symbol is defined, so the method
      /// body has no effect in other builds.
      /// </summary>
      [System.Diagnostics.Conditional("VERBOSE")]
      private void verbose_log( string msg )
      {
      }

      SceneNode get_node( SceneHandle h )
      {
         SceneNode n = (SceneNode)h.n;
         return n;
      }

      public SceneHandle AddScene( string name, GameObject go )
      {
         SceneNode n = new SceneNode();
         n.name = name;
         n.go = go;
         m_scenes.Add(n);

         return new SceneHandle(n);
      }

      public void DisableScene( SceneHandle h )
      {
         SceneNode n = get_node(h);
         n.go.SetActive(false);
      }

      public void EnableScene( SceneHandle h )
      {
         SceneNode n = get_node(h);
         n.go.SetActive(true);
      }

      public bool IsSceneActive( SceneHandle h )
      {
         SceneNode n = get_node(h);
         return n.go.activeSelf;
      }
   }

}
