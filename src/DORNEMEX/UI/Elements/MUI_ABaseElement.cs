/*
 * Root of every UI element. Unity's `Start` and `Awake` are abstract here, so each subclass seals
 * them and routes them to the `Element_Start` and `Element_Awake` hooks. The screen lifecycle
 * hooks are no-ops that subclasses may override. `AValuelessElement` just forwards both calls.
 */
using UnityEngine;


namespace DORNEMEX.UI.Elements
{
    public abstract class ABaseElement : MonoBehaviour, IElement
    {
        protected AScreen m_screen;

        virtual protected void OnValidate() { }

        virtual protected void Element_Start() { }
        virtual protected void Element_Awake() { }

        abstract protected void Start();
        abstract protected void Awake();

        virtual public void DoPostScreenRegister() { }
        virtual public void DoPreScreenTransitionOff() { }
        virtual public void DoPostScreenTransitionOff() { }
        /// <summary>
        /// Called with true when the element's screen goes into the background; the default ignores
        /// it.
        /// </summary>
        virtual public void SetInputDisabled(bool in_background) { }

        public Transform GetTransform()
        {
            return transform;
        }
    }

    public abstract class AValuelessElement : ABaseElement
    {
        protected sealed override void Start()
        {
            Element_Start();
        }

        protected sealed override void Awake()
        {
            Element_Awake();
        }
    }
    
}
