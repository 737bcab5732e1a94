using DORNEMEX.Types;
using System;
using System.Collections.Generic;

namespace DORNEMEX.UI
{
   /// <summary>
   /// This class stores the selection state of the currently active screen, if it was set.
   /// </summary>
   public class UIScreenHistory : Singleton<UIScreenHistory>
   {
      const bool VERBOSE = false;
      static bool IsVerbose() => VERBOSE;

      const bool VERBOSE_LOG_LISTS = false;
      static bool ShouldShowLists()
      {
         if (IsVerbose())
            return VERBOSE_LOG_LISTS;
         return false;
      }

      public class ScreenHistoryStruct
      {
         public Type handler;
         public string selection_id;

         public ScreenHistoryStruct( Type screen )
         {
            handler = screen;
            selection_id = null;
         }
      }
      public ScreenHistoryStruct cur_screen;
      public List<ScreenHistoryStruct> m_selection_storage = new List<ScreenHistoryStruct>();
      public Stack<ScreenHistoryStruct> m_stack = new Stack<ScreenHistoryStruct>();

      string m_last_valid_choice_on_this_screen;

      bool m_ignore_input;

      //We don't want to update existing histories, as they are only set when we receive certain notifications.
      public void SelectionStorageSetCurrentScreen( Type currentScreen )
      {
         if (IsVerbose())
         {
         }

         ScreenHistoryStruct found;
         // Only the bottom layer reuses stored history, so a root screen restores its earlier
         // selection; nested screens always start with no selection.
         if (m_stack.Count == 0)
            found = FindScreenInStorage(currentScreen);
         else
            found = new ScreenHistoryStruct(currentScreen);

         m_stack.Push(found);
         cur_screen = found;

         //created so that we can remember the choice we made on this screen if we go back to a screen with a choice after it.
         m_last_valid_choice_on_this_screen = SelectionStorageGetSelected();
         m_ignore_input = false;

         if (IsVerbose())
         {
         }

         if (IsVerbose() == true)
         {
            LogCurrentList();
         }
      }

      public void SelectionStorageIgnoreInput( bool ignore_input )
      {
         m_ignore_input = ignore_input;
      }


      //Our duty is to remove this screen and switch us back to the screen previously selected.
      //we do this to remove the screen from the stack, allowing the new cur screen to be determined.
      //The cur_screen is based on the item at the top of the stack.
      public void SelectionStorageLeaveCurrentScreen()
      {
         //if we are at the top layer, and we have entered a new selection,
         //destroy all choices after this one.
         if (m_stack.Count == 1 && m_last_valid_choice_on_this_screen != default(string))
         {
            string selection = SelectionStorageGetSelected();
            if (selection != default(string) && m_last_valid_choice_on_this_screen != selection)
            {
               SelectionStorageClearChoicesAfterCurrent();
            }
         }
         // Throws if called with more leaves than sets.
         m_stack.Pop();
         if (m_stack.Count > 0)
         {
            cur_screen = m_stack.Peek();
         }
         else
         {
            cur_screen = null;
         }
      }

      //This method allows us to realize a change in the flow position
      public void SelectionStorageSetSelected( string selection_id )
      {
         if (m_ignore_input == true) return;

         // Throws if no screen is current; mutates the same object held in storage, so root
         // selections are kept.
         cur_screen.selection_id = selection_id;

         if (IsVerbose() == true)
         {
            LogCurrentList();
         }
      }

      //Creates a blank selection
      public void SelectionStorageClearSelected()
      {
         if (m_ignore_input == true) return;

         cur_screen.selection_id = default(string);
         if (IsVerbose() == true)
         {
            LogCurrentList();
         }
      }

      //Obtains the current selection for the current screen
      public string SelectionStorageGetSelected()
      {
         if (IsVerbose())
         {
            if (cur_screen != null)
            {
            }
            LogCurrentList();
         }

         if (cur_screen != null)
         {
            return cur_screen.selection_id;
         }
         return null;
      }

      //If found return the entry previously stored for this screen, otherwise store and return a new entry.
      public ScreenHistoryStruct FindScreenInStorage( Type screen_to_find )
      {
         ScreenHistoryStruct found = m_selection_storage.Find(ds => ds.handler == screen_to_find);
         if (found != null)
         {
            if (IsVerbose())
            {
            }
            return found;
         }

         ScreenHistoryStruct new_screen = new ScreenHistoryStruct(screen_to_find);
         m_selection_storage.Add(new_screen);
         return new_screen;
      }

      //destroys all entries after this screen
      public void SelectionStorageClearChoicesAfterCurrent()
      {
         if (IsVerbose())
         {
            LogCurrentList();
         }
         // Storage is ordered by first visit, so the entries after the current screen are the
         // screens reached from it, and a changed choice makes them stale.
         int cur = m_selection_storage.FindIndex(ds => ds.handler == cur_screen.handler);
         if (cur >= 0)
         {
            // For example, with 5 entries and the current one at index 1, removes the 3 entries at
            // indices 2 to 4.
            int removeRange = m_selection_storage.Count - cur - 1;
            if (removeRange > 0)
            {
               m_selection_storage.RemoveRange((cur + 1), removeRange);
            }
         }
      }


      public void ClearAll()
      {
         m_selection_storage.Clear();
         // cur_screen is not reset here and can still refer to a removed entry.
         m_stack.Clear();
      }

      public void LogCurrentList()
      {
         if (ShouldShowLists())
         {
            for (int i = m_selection_storage.Count - 1; i >= 0; i--)
            {
            }
         }
      }
   }
}
