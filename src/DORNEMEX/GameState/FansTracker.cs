/*
 * Keeps a fan count in one int that AddFans changes by any amount, and saves or restores it
 * through a private saveable holding only that int.
 */
namespace DORNEMEX.GameState
{
    public class FansTracker : IFansTracker, IGameStateSaveable
    {
        private class FansTrackerSaveable
        {
            public int fans;
        }

        private int m_fans;

        public FansTracker()
        {
        }

        public int GetFanCount() { return m_fans; }

        /// <summary>
        /// No bounds check: a negative amount lowers the count.
        /// </summary>
        public void AddFans(int amt)
        {
            m_fans += amt;
        }

        public object GetSaveData()
        {
            FansTrackerSaveable ft = new FansTrackerSaveable();
            ft.fans = m_fans;
            return ft;
        }

        public bool NotifyLoad(object data)
        {
            // Null or an object of any other type makes the load fail and leaves the current count
            // unchanged.
            if (data == null)
            {
                return false;
            }

            FansTrackerSaveable ft = null;
            if (data is FansTrackerSaveable)
            {
                ft = (FansTrackerSaveable)data;
            }
            else
            {
                return false;
            }

            m_fans = ft.fans;
            return true;
        }
    }
}
