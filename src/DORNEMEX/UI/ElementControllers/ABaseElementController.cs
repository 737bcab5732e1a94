namespace DORNEMEX.UI.ElementControllers
{
    /// <summary>
    /// Implement this controller interface to have the MachAppli class synchronize the various UX data to the screen elements.
    /// <see cref="AElementController{T}"/>
    /// <see cref="Elements.IElement" />
    /// </summary>
    public abstract class ABaseElementController : UnityEngine.MonoBehaviour
   {
      /// <summary>
      /// MonoBehaviours are created by Unity, so the constructor does no setup; work belongs in the
      /// virtual hooks.
      /// </summary>
      protected ABaseElementController()
      {
      }

      /// <summary>
      /// Called by the endpoint that manages all element controllers.
      /// <see cref="ScreenReflector.PostScreenRegister"/>
      /// </summary>
      public virtual void DoPostScreenRegister()
      {
      }

      /// <summary>
      /// Called while the screen is active, after all Element controllers have been updated from the <see cref="ScreenReflector.Update" />
      /// </summary>
      /// <remarks>
      /// Note this is called DURING the Update. Do not touch emptied object, leading to Unity exceptions.
      /// </remarks>
      public virtual void DoPreScreenTransitionOff()
      {
      }

      /// <summary>
      /// Called after the screen has passed through its transition-off (animation step when the screen is shutting down).
      /// </summary>
      public virtual void DoPostScreenTransitionOff()
      {
      }

      /// <summary>
      /// This method, called by <see cref="ScreenReflector" />, can be used to do actions when the screen loses it's active status.
      /// This is called BEFORE the transition-off actions are triggered for the screen.
      /// </summary>
      /// <param name="in_background">If the screen lost active status and it not being destroyed this is set to true. 
      /// If the screen is being destroyed this is set to false.</param>
      public virtual void SetInBackground( bool in_background )
      {
      }
   }
}
