/*
 * Keeps a per-participant history of the five most recent race results and their points for a
 * rolling season. A caller opens a batch with StartAddingResults, which bumps a batch counter.
 * Each AddResult finds or creates the participant's entry, pushes the new event into its five-slot
 * window and stamps the entry with the current counter. FinishAddingResults then drops every entry
 * whose stamp differs, so only participants named in the latest batch remain. Each event's points
 * are the participant's accrued stage points plus a place-based score, and totals sum the four
 * newest slots.
 */
using System;
using System.Collections.Generic;

using DORNEMEX.Utility;

namespace DORNEMEX
{
    public class RollingSeasonTracker : IRollingSeasonTracker
    {
        /// <summary>
        /// Batch counter; FinishAddingResults compares it with each entry's stamp to find
        /// participants missing from the current batch.
        /// </summary>
        private int                         m_uniq;

        private Dictionary<ParticipantId, ParticipantRollingSeasonData> 
                                            m_dict = new Dictionary<ParticipantId, ParticipantRollingSeasonData>();

        //------------------------------------------------------------
        private ParticipantRollingSeasonData     get_or_create_entry( ParticipantId id )
        {
            // Returns the existing entry or adds an empty one. GetTotalPoints and GetList also go
            // through here, so querying an unknown id adds an entry with no events.
            if ( m_dict.ContainsKey( id ) )
                return m_dict[id];

            ParticipantRollingSeasonData entry = new ParticipantRollingSeasonData();
            m_dict.Add( id, entry );
            return entry;
        }

        //------------------------------------------------------------
        //------------------------------------------------------------
        void IRollingSeasonTracker.StartAddingResults()
        {
            m_uniq++;
        }

        //------------------------------------------------------------
        void IRollingSeasonTracker.AddResult( ParticipantId id, TrackId track_id, int place, IStageResultHandler srh )
        {
            ParticipantRollingSeasonData data = get_or_create_entry( id );
            data.AddResult( track_id, id, place, srh );
            data.UpdateUniq( m_uniq );
        }

        //------------------------------------------------------------
        void IRollingSeasonTracker.FinishAddingResults()
        {
            List<ParticipantId> remove_list = new List<ParticipantId>();

            // Keys are collected first and removed afterwards because removing from a Dictionary
            // while enumerating it throws InvalidOperationException.
            foreach( KeyValuePair<ParticipantId, ParticipantRollingSeasonData> kvp in m_dict )
            {
                if( !kvp.Value.UniqMatches( m_uniq ) )
                    remove_list.Add( kvp.Key );
            }

            // Remove is an explicit interface implementation, so it can only be called through an
            // interface-typed reference.
            IRollingSeasonTracker self = this;

            for( int i=0 ; i<remove_list.Count ; i++ )
            {
                self.Remove( remove_list[i] );
            }
        }

        //------------------------------------------------------------
        int IRollingSeasonTracker.GetTotalPoints( ParticipantId id )
        {
            // With fewer than five results slot 0 is still null, so every recorded event counts;
            // from the fifth result on, the oldest one is left out.
            ParticipantRollingSeasonData data = get_or_create_entry( id );
            return data.GetTotalPointsExcludingOldestEvent();
        }

        //------------------------------------------------------------
        IList<RollingSeasonEvent> IRollingSeasonTracker.GetList( ParticipantId id )
        {
            // The list always has five elements, newest last, with leading nulls until the window
            // fills.
            ParticipantRollingSeasonData data = get_or_create_entry( id );
            return data.GetList();
        }

        //------------------------------------------------------------
        void IRollingSeasonTracker.Remove( ParticipantId id )
        {
            if ( m_dict.ContainsKey( id ) )
                m_dict.Remove( id );
        }

        //------------------------------------------------------------
        void IRollingSeasonTracker.Clear()
        {
            m_dict.Clear();
        }
        
        //------------------------------------------------------------
        #region additional_classes

        class ParticipantRollingSeasonData
        {
            /// <summary>
            /// Window size; m_events[0] is the oldest slot and m_events[EVENT_CNT-1] the newest.
            /// </summary>
            const int                   EVENT_CNT = 5;

            RollingSeasonEvent[]        m_events;
            int                         m_uniq;

            //------------------------------------------------------------
            public ParticipantRollingSeasonData()
            {
                m_events = new RollingSeasonEvent[EVENT_CNT];
            }

            //------------------------------------------------------------
            public void AddResult( TrackId track_id, ParticipantId id, int place, IStageResultHandler srh  )
            {
                // Shifting first frees the last slot and discards whatever was in slot 0. Example:
                // after two results, slots 0-2 are null, slot 3 holds the first result and slot 4
                // the second.
                shift_array_elements();
                
                int stage_points = 0;
                // A null handler contributes no stage points, so only the place score is stored.
                if( srh != null )
                    stage_points = srh.FindTotalAccruedStagePoints( id ) ;

                int place_points = get_points_for_place( place );
                int total_points = stage_points + place_points;
                m_events[EVENT_CNT-1] = new RollingSeasonEvent( track_id, place, total_points );
            }

            //------------------------------------------------------------
            public void Clear()
            {
                for( int i=0 ; i<EVENT_CNT ; i++ )
                {
                    m_events[i] = null;
                }
            }

            //------------------------------------------------------------
            public int GetTotalPointsExcludingOldestEvent()
            {
                int sum = 0;
                // Starting at 1 skips the oldest slot, and null slots are skipped rather than
                // counted.
                for( int i=1 ; i<EVENT_CNT ; i++ )
                {
                    RollingSeasonEvent evt = m_events[i];
                    if( evt != null )
                        sum += evt.Points;
                }

                return sum;
            }

            //------------------------------------------------------------
            public IList<RollingSeasonEvent> GetList()
            {
                // Array.AsReadOnly wraps the live array rather than copying it, so a list held by
                // a caller shows later AddResult shifts.
                return Array.AsReadOnly( m_events );
            }

            //------------------------------------------------------------
            public void UpdateUniq( int uniq )
            {
                m_uniq = uniq;
            }

            //------------------------------------------------------------
            public bool UniqMatches( int uniq )
            {
                return m_uniq == uniq;
            }

            //------------------------------------------------------------
            void shift_array_elements()
            {
                for( int i=1 ; i<EVENT_CNT ; i++ )
                {
                    m_events[i-1] = m_events[i];
                }
            }

            //------------------------------------------------------------
            static int get_points_for_place( int place )
            {
                // Place is zero-based: place 0 scores 40, place 1 scores 35, and each later place
                // scores one point less, with 1 passed as the minimum.
                return calc_points_by_position_first_place_special( place, 40, 35, 1 );
            }

            //------------------------------------------------------------
            static int calc_points_by_position_first_place_special( int position, int first_place_points, 
                                                                    int second_place_points, int minimum_points )
            {
                // First place gets its own value instead of continuing the linear scale.
                if( position == 0 )
                    return first_place_points;

                return calc_points_from_position( position, 1, second_place_points, minimum_points );
            }

            //------------------------------------------------------------
            static int calc_points_from_position( int position, int start_position, int start_points, int minimum_points )
            {
                // Example: position 5 with start_position 1 and start_points 35 gives p_in_pts 4
                // and ret 31; ret is then passed with minimum_points to iMax.
                int p_in_pts = position - start_position;
                int ret = start_points - p_in_pts;
                return DORNEMEXMath.iMax( minimum_points, ret );
            }
            #endregion additional_classes
        }
        
    }
}
