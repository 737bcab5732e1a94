/*
 * Base for the data behind one list row. It keeps enabled, selectable and visible flags and gives
 * every display getter a neutral default: an empty string, a null sprite or progress, false, 0,
 * white, 1f or a new TeamId. Each row type therefore overrides only the fields its widget shows,
 * and GetId is the one member a subclass must write. Outside code reads and writes most of the
 * flags through the IMachMenuButtonDisplayable interface, which widgets such as
 * ControllerMappingButton query before styling a row.
 */
using UnityEngine;

using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
    public abstract class AMachListDataElement : AMachDataElement, IMachMenuButtonDisplayable
    {
        /// <summary>
        /// Set by init at construction and changed later through the setters below.
        /// </summary>
        protected bool m_is_enabled;
        protected bool m_is_selectable;
        protected bool m_is_visible;

        public abstract string GetId();

        /// <summary>
        /// Rows built without flags start enabled, selectable and visible. Subclass constructors
        /// that don't chain to the three-flag overload end up here.
        /// </summary>
        protected AMachListDataElement()
        {
            init(true, true, true);
        }

        protected AMachListDataElement(bool is_enabled, bool is_selectable, bool is_visible)
        {
            init(is_enabled, is_selectable, is_visible);
        }

        private void init(bool is_enabled, bool is_selectable, bool is_visible)
        {
            m_is_enabled = is_enabled;
            m_is_selectable = is_selectable;
            m_is_visible = is_visible;
        }

        // these don't need abstracting unnecessarily.
        #region APointListDataElement
        public virtual string GetLabel()
        {
            return string.Empty;
        }

        public virtual string GetLabel2()
        {
            return string.Empty;
        }

        public virtual string GetLabel3()
        {
            return string.Empty;
        }

        public virtual string GetLabel4()
        {
            return string.Empty;
        }

        public virtual string GetLabel5()
        {
            return string.Empty;
        }

        /// <summary>
        /// Defaults to 1f, not 0 as the int getters do.
        /// </summary>
        public virtual float GetFloatValue()
        {
            return 1f;
        }
        #endregion

        #region IMachListData

        public virtual string GetTitle()
        {
            return string.Empty;
        }

        public virtual string GetSubHeading()
        {
            return string.Empty;
        }

        public virtual Sprite GetImage()
        {
            return null;
        }
        public virtual Sprite GetImage2()
        {
            return null;
        }

        public virtual bool GetBool()
        {
            return false;
        }
        public virtual bool GetBool2()
        {
            return false;
        }
        public virtual bool GetBool3()
        {
            return false;
        }
        public virtual bool GetBool4()
        {
            return false;
        }
        public virtual bool GetBool5()
        {
            return false;
        }
        public virtual bool GetBool6()
        {
            return false;
        }
        public virtual bool GetBool7()
        {
            return false;
        }
        public virtual bool GetBool8()
        {
            return false;
        }

        public virtual Color GetColor()
        {
            return Color.white;
        }

        public virtual int GetInt()
        {
            return 0;
        }

        public virtual int GetInt2()
        {
            return 0;
        }

        public virtual int GetInt3()
        {
            return 0;
        }

        public virtual int GetInt4()
        {
            return 0;
        }

        public virtual int GetInt5()
        {
            return 0;
        }

        public virtual int GetInt6()
        {
            return 0;
        }

        public virtual int GetInt7()
        {
            return 0;
        }

        public virtual int GetInt8()
        {
            return 0;
        }

        public virtual TeamId GetTeamId()
        {
            return new TeamId();
        }

        public virtual ISeasonProgress GetSeasonProgress()
        {
            return null;
        }
        public virtual ISeasonProgressViewModel GetSeasonProgressViewModel()
        {
            return null;
        }

        #endregion

        #region IMachMenuButtonDisplayable
        /// <summary>
        /// SetIsEnabled and SetIsVisible are reachable only through the interface, so callers must
        /// hold an IMachMenuButtonDisplayable reference.
        /// </summary>
        void IMachMenuButtonDisplayable.SetIsEnabled(bool is_enabled)
        {
            m_is_enabled = is_enabled;
        }

        /// <summary>
        /// Unlike the enabled and visible setters, this setter and IsSelectable are public, so code
        /// holding the concrete type can change and read selectability without casting to the
        /// interface.
        /// </summary>
        public void SetIsSelectable(bool is_selectable)
        {
            m_is_selectable = is_selectable;
        }

        void IMachMenuButtonDisplayable.SetIsVisible(bool is_visible)
        {
            m_is_visible = is_visible;
        }

        /// <summary>
        /// IsEnabled and IsVisible are explicit as well, so outside code can read these two flags
        /// only through an IMachMenuButtonDisplayable reference.
        /// </summary>
        bool IMachMenuButtonDisplayable.IsEnabled()
        {
            return m_is_enabled;
        }

        public bool IsSelectable()
        {
            return m_is_selectable;
        }

        bool IMachMenuButtonDisplayable.IsVisible()
        {
            return m_is_visible;
        }
        #endregion
    }
}
