using DORNEMEX.UI.Elements;
using UnityEngine.UI;

namespace DORNEMEX.UI.ElementControllers
{
   /// <summary>
   /// This is the base class you will need to inherit from if you need to drive data down into a specific set of screen elements.
   /// </summary>
   /// 
   ///  <see cref="ABaseElementController"/>
   /// 
   /// 
   public abstract class AElementController<T> : ABaseElementController where T: IElement
   {
      /// <summary>
      /// This is the array of elements that have been populated with your specific type from the screen.
      /// </summary>
      protected T[] m_elements;

      protected AElementController()
      {
      }

        /// <summary>
        /// This method goes to all the child objects that implement the IElement interface and collects them into a array for you.
        /// Buttons among them have their navigation turned off.
        /// </summary>
      private void populate_from_children()
      {
         // Includes inactive children only if Unity's default is overridden, which it is not here,
         // so hidden elements are skipped.
         m_elements = GetComponentsInChildren<T>();
            for(int i=0; i < m_elements.Length; i++)
            {
                Button b = m_elements[i].GetTransform().GetComponent<Button>();
            if (b != null)
            {
                Navigation n = new Navigation();
                // Disabling navigation stops Unity's automatic selection moves between these
                // buttons.
                n.mode = Navigation.Mode.None;
                b.navigation = n;
            }
        }
      }

      //Collects the elements when the controller starts. Derived controllers may override this.
        protected virtual void Start()
      {
         populate_from_children();
      }

      /// <summary>
      /// This method helps you when you are dealing with element drill down into sub screens. When you make changes
      /// to the screen topology call this method to rebuild the registry.
      /// </summary>
      protected void RepopulateFromChildren()
      {
         populate_from_children();
      }

      /// <summary>
      /// This method adds an element to this controller at run time and rebuilds the registry.
      /// </summary>
      /// <param name="newChild"></param>
      protected virtual void AddChild( T newChild )
      {
         // Reparenting alone does not register the element, so the array is rebuilt afterwards.
         newChild.GetTransform().SetParent(transform);
         populate_from_children();
      }
   }
}
