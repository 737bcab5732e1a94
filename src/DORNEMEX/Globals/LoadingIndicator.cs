using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using System.Diagnostics;

namespace DORNEMEX.Globals
{
    /// <summary>
    /// Interface for loading indicators. Loading indicators sholud derive from MonoPersistentSinglton<T>
    /// (share the lifetime of the parent object), attach themselves to the LoadingIndicator singleton.
    /// and toggle visibility in their awake/start or sleep methods.
    ///
    /// They do not own the widget graphics -- those are part of the 'prefab'.
    /// LoadingIndicator/factory own the life time of the 'gameobhect'.
    /// </summary>
	public interface ILoadingIndicator
	{
		/// <summary>
		/// Start this instance of the LoadingIndicator. The Loading indicator is responsible to enable any rendering
		/// and attach to the singleton if necessary. This method is called on the singleton object if the
		/// loadlist was empty. 
		/// 
		/// Since the indicator is a 'singleton' it is up to the implementation to verify that is not attempting
		/// to startload while its already loading.
		/// </summary>
		void StartLoad();

		/// <summary>
		/// Ends the loading. Similiar to StartLoad
		/// </summary>
		void EndLoad();

		void SetLoadingText(string text);
	}


    /// <summary>
    /// 'Singleton' object the is responsible for toggling the loading indiactor on and off when an asset is
    /// being loaded. This is accessed statically by multiple classes. Most notably when the State is pushed/popped
    /// from the GameStateMachine, DLCBundle.GetContents(bool async), DLCBundle.UnloadBundle, etc..
    ///
    /// This object never instantiates itself, it is up to the respective subsystem to create and attach.
    /// </summary>
    public class LoadingIndicator : LazySingleton<LoadingIndicator>
	{
        /// <summary>
        /// Names may repeat; each push adds one entry and each pop removes one, and the indicator
        /// stays shown while any entry remains.
        /// </summary>
        List<string> loadList = new List<string>();

        /// <summary>
        /// Starts as a no-op indicator so pushes and pops work before a real indicator is attached.
        /// </summary>
        ILoadingIndicator m_loader = new NullLoadingIndicator();

        private class NullLoadingIndicator : ILoadingIndicator
        {
            public void StartLoad() { }
            public void EndLoad() { }
            public void SetLoadingText(string text) { }
        }

        public static string UIReentryName
        {
            get { return "UIReentryLoader"; }
        }


        [Conditional("VERBOSE")]
        static void verbose_log(string msg)
        {
        }

        void dump_load_list()
        {
        }

        void push_load(string name)
        {
			// The indicator is started only on the change from empty to non-empty.
			if(loadList.Count == 0) {
				m_loader.StartLoad();
			}
            loadList.Add(name);
        }

        void pop_load(string name, bool must_exist)
        {
            // Popping a name that was never pushed does nothing; must_exist does not change this.
            if (loadList.Contains(name))
            {
                loadList.Remove(name);

				// The indicator ends only when the last pending load is removed.
				if(loadList.Count < 1) {
					m_loader.EndLoad();
				}
            }
        }

		void set_loading_text(string text)
		{
			m_loader.SetLoadingText(text);
		}

    /// pulic static LoadingIndicator methods for clarity
	public static void DumpLoadList() { Instance.dump_load_list(); }
	/// <summary>
	/// These bypass the load list, so they can show or hide the indicator while loads are still
	/// pending.
	/// </summary>
	public static void StartLoad() { Instance.m_loader.StartLoad(); }
	public static void EndLoad() { Instance.m_loader.EndLoad(); }
	public static void PushLoad(string name) { Instance.push_load(name); }
    public static void PopLoad(string name) { Instance.pop_load(name, true); }
    public static void TryPopLoad(string name) { Instance.pop_load(name, false); }
	/// <summary>
	/// Replacing the indicator does not start or end anything; a load already in progress is not
	/// passed on to the new one.
	/// </summary>
	public static void SetLoadingIndicator(ILoadingIndicator li) { Instance.m_loader = li; }
	public static void SetLoadingText(string text) { Instance.set_loading_text(text); }

	}
}
