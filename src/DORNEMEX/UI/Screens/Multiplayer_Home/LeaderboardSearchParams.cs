/*
 * Models the leaderboard search as a cursor over one ordered run of pages. First come every
 * fastest-lap page, walked track by track, then league by league within a track, then timeframe by
 * timeframe. After those come the races and wins boards, with one page per timeframe each. The
 * nested per-track class holds the league and timeframe position inside one track, while the outer
 * class holds which board and track are current and, for races and wins, the timeframe.
 * IncrementSearch and DecrementSearch step one page and keep a 1-based page number; SetSearch
 * jumps to a given search and rebuilds that number from the counters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DORNEMEX.GameState;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Multiplayer_Home
{
public class LeaderboardSearchParams
    {
        /// <summary>
        /// The values double as indexes: the constructor fills the board list from 0 up to MAX, so
        /// this order is the order the pages run in, and MAX only marks the count.
        /// </summary>
        public enum LeaderboardType : int
        {
            FASTESTLAP = 0,
            RACES,
            WINS,

            MAX,
        }

        /// <summary>
        /// Pairs a board type with its display text; find_x reads the value back through the base
        /// pair's t field.
        /// </summary>
        public class LeaderboardTypeInfo : TrackSettingsConfig.EnumStringPair<LeaderboardType>
        {
            public LeaderboardTypeInfo (LeaderboardType t, string displayText) : base(t, displayText) {}
        } // class leaderboardTypeInfo

        /// <summary>
        /// One shared read-only table of boards with display text; GetAvailableLeaderboardTypes
        /// hands out this same instance.
        /// </summary>
        static readonly IList<LeaderboardTypeInfo> m_leaderboard_types = new ReadOnlyCollection<LeaderboardTypeInfo>
        (
            new LeaderboardTypeInfo[]
            {
                new LeaderboardTypeInfo(LeaderboardType.FASTESTLAP, "Fastest Lap"),
                new LeaderboardTypeInfo(LeaderboardType.RACES, "Races"),
                new LeaderboardTypeInfo(LeaderboardType.WINS, "Wins"),
            }
        );

        /// <summary>
        /// Index into m_track_list, meaningful only while the current board is FASTESTLAP.
        /// </summary>
        private int m_track_counter;
        /// <summary>
        /// Index into m_leaderboard_list of the current board.
        /// </summary>
        private int m_leaderboard_counter;
        /// <summary>
        /// Timeframe index for the races and wins boards; fastest-lap pages keep their timeframe in
        /// the per-track object instead.
        /// </summary>
        private int m_timeframe_counter;
        /// <summary>
        /// Cache for GetOptionsCount; zero means not yet computed.
        /// </summary>
        private int m_total_options;
        /// <summary>
        /// 1-based number of the current page; zero or less makes GetCurrentPageCount recompute it
        /// from the counters.
        /// </summary>
        private int m_current_page_count;
        private List<TrackLeaderboardSearchParams> m_track_list = new List<TrackLeaderboardSearchParams>();
        private List<LeaderboardType> m_leaderboard_list = new List<LeaderboardType>();
        private List<LeaderboardHelper.Kind> m_timeframe = new List<LeaderboardHelper.Kind>();

        /// <summary>
        /// Walks the fastest-lap pages of one track: one page per league the track is raced in,
        /// times each timeframe, with the timeframe as the inner counter. For example, with two
        /// leagues, league counter 1 and timeframe counter 2 give search index 1 * 3 + 2 = 5 out of
        /// 6 options.
        /// </summary>
        private class TrackLeaderboardSearchParams
        {
            private TrackId m_track;
            private int m_timeframe_counter;
            private int m_league_counter;
            private List<LeaderboardHelper.Kind> m_timeframe = new List<LeaderboardHelper.Kind>();
            private List<LeagueType> m_league_list = new List<LeagueType>();

            public TrackLeaderboardSearchParams (TrackId track_id)
            {
                m_track = track_id;

                // Checks league values 0 through 2 and adds a league at most once, on the first
                // event in its list held on this track; a track in no league's event list ends up
                // with no options.
                for (int i = 0; i < 3; i++)
                {
                    EventList event_list = LeagueManager.Instance.GetLeagueDataProvider((LeagueType)i).eventList;
                    foreach (IEventInfo evt in event_list)
                    {
                        if (evt.track.id == track_id)
                        {
                            m_league_list.Add((LeagueType)i);
                            break;
                        }
                    }
                }

                // Daily sits at index 0, which is what SetSearch falls back to for an unknown
                // timeframe.
                m_timeframe.Add(LeaderboardHelper.Kind.Daily);
                m_timeframe.Add(LeaderboardHelper.Kind.Weekly);
                m_timeframe.Add(LeaderboardHelper.Kind.AllTime);

            } // TrackLeaderboardSearchParams

            /// <summary>
            /// Puts the track on its first page, used when stepping forward onto it.
            /// </summary>
            public void ResetCounters()
            {
                m_timeframe_counter = 0;
                m_league_counter = 0;
            }

            /// <summary>
            /// A track with no series sets m_league_counter to -1 here, and GetSeries then returns
            /// MAX.
            /// </summary>
            public void MaxOutCounters()
            {
                m_timeframe_counter = m_timeframe.Count-1;
                m_league_counter = m_league_list.Count-1;
            }

            /// <summary>
            /// Number of pages this track contributes; zero when it is in no league.
            /// </summary>
            public int GetOptionCount()
            {
                return m_league_list.Count * m_timeframe.Count;
            }

            /// <summary>
            /// Zero-based position of the current page within this track;
            /// search_for_current_page_count adds it to the pages of all earlier tracks.
            /// </summary>
            public int GetSearchIndex()
            {
                return m_league_counter * m_timeframe.Count + m_timeframe_counter;
            }

            /// <summary>
            /// An unknown series or timeframe is not an error here: FindIndex returns -1 and the
            /// counter drops to 0, so the first league or daily is chosen.
            /// </summary>
            public void SetSearch (LeagueType series, LeaderboardHelper.Kind timeframe)
            {
                m_league_counter = m_league_list.FindIndex(x => x == series);

                if (m_league_counter < 0)
                {
                    m_league_counter = 0;
                }

                m_timeframe_counter = m_timeframe.FindIndex(x => x == timeframe);

                if (m_timeframe_counter < 0)
                {
                    m_timeframe_counter = 0;
                }

            } // SetSearch

            /// <summary>
            /// Returns false and leaves the counters alone when already on the last page, which
            /// tells IncrementSearch to move to the next track.
            /// </summary>
            public bool Increment()
            {
                if (is_at_end()) { return false; }

                m_timeframe_counter++;

                if (m_timeframe_counter >= m_timeframe.Count)
                {
                    m_timeframe_counter = 0;
                    m_league_counter++;
                }

                return true;

            } // Increment

            /// <summary>
            /// Mirror of Increment: false at the first page, so DecrementSearch moves to the
            /// previous track and puts it on its last page.
            /// </summary>
            public bool Decrement()
            {
                if (is_at_start()) { return false; }

                m_timeframe_counter--;

                if (m_timeframe_counter < 0)
                {
                    m_timeframe_counter = m_timeframe.Count-1;
                    m_league_counter--;
                }

                return true;

            } // Decrement

            public TrackId GetTackId() { return m_track; }
            /// <summary>
            /// Returns MAX for a track with no leagues instead of indexing the empty list.
            /// </summary>
            public LeagueType GetSeries() { return m_league_list.Count > 0 ? m_league_list[m_league_counter] : LeagueType.MAX; }
            public LeaderboardHelper.Kind GetTimeframe() { return m_timeframe[m_timeframe_counter]; }

            /// <summary>
            /// A track with no series counts as both at the end and at the start, so it is left at
            /// once.
            /// </summary>
            private bool is_at_end()
            {
                return m_league_list.Count == 0 || (m_timeframe_counter >= m_timeframe.Count - 1 && m_league_counter >= m_league_list.Count - 1);
            }

            private bool is_at_start()
            {
                return m_league_list.Count == 0 || (m_timeframe_counter <= 0 && m_league_counter <= 0);
            }
        } // class TrackLeaderboardSearchParams


        /// <summary>
        /// Builds one per-track walker for every track in the game data, then sorts them, so tracks
        /// are paged in the order of their string form and not in provider order.
        /// </summary>
        public LeaderboardSearchParams()
        {
            ITrackList track_list = GSProxy.gameState.GetGameDataProvider().trackList;

            for (int i = 0; i < track_list.Count; i++)
            {
                m_track_list.Add(new TrackLeaderboardSearchParams(track_list[i].id));
            }

            m_track_list.Sort(SortByName);

            // Fills the board list from the enum values below MAX: FASTESTLAP, RACES, WINS, in
            // that order.
            for (int i = 0; i < (int)LeaderboardType.MAX; i++)
            {
                m_leaderboard_list.Add((LeaderboardType)i);
            }

            // Timeframe list shared by the races and wins boards; its count also sizes those
            // boards in GetOptionsCount.
            m_timeframe.Add(LeaderboardHelper.Kind.Daily);
            m_timeframe.Add(LeaderboardHelper.Kind.Weekly);
            m_timeframe.Add(LeaderboardHelper.Kind.AllTime);

        } // LeaderboardSearchParams

        /// <summary>
        /// Orders by String.Compare of the TrackId strings, a culture-sensitive comparison.
        /// </summary>
        private int SortByName (TrackLeaderboardSearchParams a, TrackLeaderboardSearchParams b)
        {
            return String.Compare (a.GetTackId().ToString(), b.GetTackId().ToString());
        } // SortByName

        public static IList<LeaderboardTypeInfo> GetAvailableLeaderboardTypes()
        {
            return m_leaderboard_types;
        } // GetAvailableLeaderboardTypes

        /// <summary>
        /// Returns null when no table entry has that type, as for MAX.
        /// </summary>
        public static LeaderboardTypeInfo GetLeaderboardTypeInfo (LeaderboardType w)
        {
            var a = find_x (m_leaderboard_types, w);
            return a;
        } // GetLeaderboardTypeInfo

        /// <summary>
        /// Linear scan returning the first entry whose value Equals e, or null when none matches.
        /// </summary>
        private static T find_x<T, EnumT>(IList<T> l, EnumT e) where T : TrackSettingsConfig.EnumStringPair<EnumT> where EnumT : IComparable
        {
            for (int i = 0; i < l.Count; ++i)
            {
                EnumT x = (l[i] as TrackSettingsConfig.EnumStringPair<EnumT>).t;

                if (x.Equals(e))
                {
                    return l[i];
                }
            }

            return null;
        } // find_x

        /// <summary>
        /// Advances one page. On fastest lap the track's own counters step first; an exhausted
        /// track hands over to the next track at its first page, and after the last track the
        /// search moves to the next board. Races and wins step their timeframe and move on after
        /// the last one.
        /// </summary>
        public void IncrementSearch()
        {
            // Counted before the move so the recursive skip below can take it back.
            m_current_page_count++;

            switch (m_leaderboard_list[m_leaderboard_counter])
            {
                case LeaderboardType.FASTESTLAP:
                    if (!m_track_list[m_track_counter].Increment())
                    {
                        m_track_counter++;
                        if (m_track_counter >= m_track_list.Count)
                        {
                            // Keeps the index in range; increment_leaderboard_counter resets it to
                            // 0 anyway when the next board is fastest lap.
                            m_track_counter = m_track_list.Count - 1;
                            increment_leaderboard_counter();
                        }
                        else
                        {
                            m_track_list[m_track_counter].ResetCounters();
                        }
                    }
                    break;
                case LeaderboardType.RACES:
                    m_timeframe_counter++;
                    if (m_timeframe_counter >= m_timeframe.Count)
                    {
                        increment_leaderboard_counter();
                    }
                    break;
                case LeaderboardType.WINS:
                    m_timeframe_counter++;
                    if (m_timeframe_counter >= m_timeframe.Count)
                    {
                        increment_leaderboard_counter();
                    }
                    break;
                case LeaderboardType.MAX:
                    increment_leaderboard_counter();
                    break;
                default:
                    break;
            }

            // A track with no series has no pages, so it is stepped over without counting.
            if (on_track_without_series())
            {
                m_current_page_count--;
                // Repeats until the cursor lands on a track with pages or on another board.
                IncrementSearch();
            }

        } // IncrementSearch

        /// <summary>
        /// Steps back one page, mirroring IncrementSearch: a track that cannot go back hands over
        /// to the previous track on its last page, and before the first track the previous board is
        /// entered at its end.
        /// </summary>
        public void DecrementSearch()
        {
            m_current_page_count--;

            switch (m_leaderboard_list[m_leaderboard_counter])
            {
                case LeaderboardType.FASTESTLAP:
                    if (!m_track_list[m_track_counter].Decrement())
                    {
                        m_track_counter--;
                        if (m_track_counter < 0)
                        {
                            m_track_counter = 0;
                            decrement_leaderboard_counter();
                        }
                        else
                        {
                            // Puts the previous track on its last page so backing up continues
                            // from there.
                            m_track_list[m_track_counter].MaxOutCounters();
                        }
                    }
                    break;
                case LeaderboardType.RACES:
                    m_timeframe_counter--;
                    if (m_timeframe_counter < 0)
                    {
                        decrement_leaderboard_counter();
                    }
                    break;
                case LeaderboardType.WINS:
                    m_timeframe_counter--;
                    if (m_timeframe_counter < 0)
                    {
                        decrement_leaderboard_counter();
                    }
                    break;
                case LeaderboardType.MAX:
                    break;
                default:
                    break;
            }

            // Same skip as in IncrementSearch, in the backward direction.
            if (on_track_without_series())
            {
                m_current_page_count++;
                DecrementSearch();
            }

        } // DecrementSearch

        /// <summary>
        /// True when the cursor sits on a fastest-lap track that has no pages.
        /// </summary>
        bool on_track_without_series()
        {
            return m_leaderboard_list[m_leaderboard_counter] == LeaderboardType.FASTESTLAP && m_track_list[m_track_counter].GetOptionCount() == 0;
        }

        /// <summary>
        /// Sums every track's pages plus one page per timeframe for each of the races and wins
        /// boards. For example, tracks with 6 and 3 options give 6 + 3 + 2 * 3 = 15. The result is
        /// cached after the first call.
        /// </summary>
        public int GetOptionsCount()
        {
            if (m_total_options > 0) { return m_total_options; }

            m_total_options = 0;
            foreach (var track in m_track_list)
            {
                m_total_options += track.GetOptionCount();
            }

            m_total_options += 2 * m_timeframe.Count;

            return m_total_options;
        } // GetOptionsCount

        /// <summary>
        /// Returns the kept number, or recomputes it from the counters when it is zero or less, as
        /// after a wrap to the first board.
        /// </summary>
        public int GetCurrentPageCount()
        {
            if (m_current_page_count > 0) { return m_current_page_count; }

            m_current_page_count = search_for_current_page_count();
           
            return m_current_page_count;
        } // GetCurrentPageCount

        public LeaderboardType GetLeaderBoardType() { return m_leaderboard_list[m_leaderboard_counter]; }

        /// <summary>
        /// Fastest lap takes the timeframe from the current track, while races and wins take it
        /// from the shared timeframe counter.
        /// </summary>
        public LeaderboardHelper.Kind GetTimeFrame()
        {
            switch (m_leaderboard_list[m_leaderboard_counter])
            {
                case LeaderboardType.FASTESTLAP:
                    return m_track_list[m_track_counter].GetTimeframe();
                case LeaderboardType.RACES:
                case LeaderboardType.WINS:
                    return m_timeframe[m_timeframe_counter];
                case LeaderboardType.MAX:
                default:
                    return LeaderboardHelper.Kind.AllTime;
            }
        } // GetTimeFrame

        /// <summary>
        /// Only fastest-lap searches are per track; other boards give null.
        /// </summary>
        public TrackId GetTrackId()
        {
            switch (m_leaderboard_list [m_leaderboard_counter])
            {
                case LeaderboardType.FASTESTLAP:
                    return m_track_list [m_track_counter].GetTackId ();
                case LeaderboardType.RACES:
                case LeaderboardType.WINS:
                case LeaderboardType.MAX:
                default:
                    return null;
            }        
        } // GetTrackId

        /// <summary>
        /// Only fastest-lap pages carry a series; other boards give MAX.
        /// </summary>
        public LeagueType GetSeries()
        {
            switch (m_leaderboard_list [m_leaderboard_counter])
            {
            case LeaderboardType.FASTESTLAP:
                    return m_track_list[m_track_counter].GetSeries();
                case LeaderboardType.RACES:
                case LeaderboardType.WINS:
                case LeaderboardType.MAX:
                default:
                    return LeagueType.MAX;
            }
        } // GetSeries

        /// <summary>
        /// Jumps straight to a search. Both branches turn the board counter forward, wrapping,
        /// until it reaches board_type, so board_type must be in the board list for that loop to
        /// end. The fastest-lap branch picks the track by == on TrackId, falling back to the first
        /// track, and lets that track pick series and timeframe. The other branch turns the
        /// timeframe counter until it matches. The page number is then rebuilt from the counters.
        /// </summary>
        public void SetSearch(LeaderboardType board_type, LeaderboardHelper.Kind timeframe, LeagueType series, TrackId track = null)
        {
            if (board_type == LeaderboardType.FASTESTLAP)
            {
                while (m_leaderboard_list[m_leaderboard_counter] != board_type)
                {
                    m_leaderboard_counter++;
                    if (m_leaderboard_counter >= m_leaderboard_list.Count)
                    {
                        m_leaderboard_counter = 0;
                    }
                }

                m_track_counter = m_track_list.FindIndex(x => x.GetTackId() == track);

                if (m_track_counter < 0)
                {
                    m_track_counter = 0;
                }

                m_track_list[m_track_counter].SetSearch(series, timeframe);
            }
            else
            {
                while (m_leaderboard_list [m_leaderboard_counter] != board_type)
                {
                    m_leaderboard_counter++;
                    if (m_leaderboard_counter >= m_leaderboard_list.Count)
                    {
                        m_leaderboard_counter = 0;
                    }
                }

                while (m_timeframe[m_timeframe_counter] != timeframe)
                {
                    m_timeframe_counter++;
                    if (m_timeframe_counter >= m_timeframe.Count)
                    {
                        m_timeframe_counter = 0;
                    }
                }
            }

            m_current_page_count = search_for_current_page_count();

        } // SetSearch

        /// <summary>
        /// Moves to the next board, starting its timeframe at 0. Past the last board it wraps to
        /// the first and clears the page number so it will be recomputed. Entering fastest lap
        /// starts at the first track's first page.
        /// </summary>
        private void increment_leaderboard_counter()
        {
            m_leaderboard_counter++;
            m_timeframe_counter = 0;
            if (m_leaderboard_counter >= m_leaderboard_list.Count)
            {
                m_leaderboard_counter = 0;
                m_current_page_count = 0;
            }

            if (m_leaderboard_list[m_leaderboard_counter] == LeaderboardType.FASTESTLAP)
            {
                m_track_counter = 0;
                m_track_list[m_track_counter].ResetCounters();
            }
        } // increment_leaderboard_counter

        /// <summary>
        /// Moves to the previous board at its last timeframe. Wrapping back to the last board sets
        /// the page number to the cached total. Entering fastest lap starts at the last track's
        /// last page.
        /// </summary>
        private void decrement_leaderboard_counter()
        {
            m_leaderboard_counter--;
            m_timeframe_counter = m_timeframe.Count - 1;
            if (m_leaderboard_counter < 0)
            {
                m_leaderboard_counter = m_leaderboard_list.Count - 1;
                m_current_page_count = m_total_options;
            }

            if (m_leaderboard_list[m_leaderboard_counter] == LeaderboardType.FASTESTLAP)
            {
                m_track_counter = m_track_list.Count - 1;
                m_track_list[m_track_counter].MaxOutCounters();
            }
        }

        /// <summary>
        /// Rebuilds the 1-based page number by summing the pages of every board before the current
        /// one plus the pages before the cursor in the current one. With tracks of 6 and 3 options,
        /// races at timeframe 1 gives 6 + 3 + 1 + 1 = 11, and the second track at search index 2
        /// gives 6 + 2 + 1 = 9.
        /// </summary>
        private int search_for_current_page_count()
        {
            int temp_page_count = 0;

            for (int i = 0; i <= m_leaderboard_counter; i++)
            {
                if (m_leaderboard_list[i] == LeaderboardType.FASTESTLAP)
                {
                    if (i == m_leaderboard_counter)
                    {
                        for (int j = 0; j <= m_track_counter; j++)
                        {
                            if (j == m_track_counter)
                            {
                                temp_page_count += m_track_list[j].GetSearchIndex();
                            }
                            else
                            {
                                temp_page_count += m_track_list[j].GetOptionCount();
                            }
                        }
                    }
                    else
                    {
                        foreach (var track in m_track_list)
                        {
                            temp_page_count += track.GetOptionCount();
                        }
                    }
                }
                else
                {
                    if (i == m_leaderboard_counter)
                    {
                        temp_page_count += m_timeframe_counter;
                    }
                    else
                    {
                        temp_page_count += m_timeframe.Count;
                    }
                }
            }

            return temp_page_count + 1;
        }
    } // class LeaderboardSearchParams

} // namespace
