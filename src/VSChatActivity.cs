/*
 * Shows who is speaking in voice chat during online play by polling per-user activity each frame
 * and filling a fixed set of rows with the most recent talkers. Awake snapshots the connection's
 * users into UserInfo records and finds the rows named VoiceChatRow0, VoiceChatRow1 and so on.
 * Update then refreshes the activity array, compares each user's talking flag with the previous
 * frame, keeps an ordered list of current talkers and rewrites the rows only when something
 * changed. With no net game model or connection at Awake the user list is null and Update does
 * nothing for the life of the component.
 */
using System.Collections.Generic;
using DORNEMEX.GameState;
using UnityEngine;

/// Component representing whether or not the user is chatting in online play
public class VSChatActivity : MonoBehaviour
{
    /// <summary>
    /// Copy of the network user fields taken once at Awake; was_talking holds the previous frame's
    /// state so update_talkers can detect when a user starts or stops talking.
    /// </summary>
    private class UserInfo
    {
        public UserInfo( INetUser u )
        {
            mpidx = u.mpIdx;
            name = u.name;
            is_verified = u.isVerifiedUser;
            was_talking = false;
        }

        /// <summary>
        /// Index into the activity array, and the key remove_talker matches on.
        /// </summary>
        public int mpidx;

        public string name;
        public bool is_verified;
        public bool was_talking;
    }

    private class DisplayRow
    {
        private GameObject m_row;
        private DORNEMEXVerifiedAccountText m_text;

        private UserInfo owner;

        public DisplayRow( GameObject row )
        {
            m_row = row;
            m_text = VSUtil.FindChildComponent<DORNEMEXVerifiedAccountText>( m_row, "Text" );

            owner = null;

            m_row.SetActive(false);
        }

        /// <summary>
        /// Passing the current owner again returns early, so text and visibility are rewritten only
        /// on change; a null user hides the row.
        /// </summary>
        public void Set(UserInfo u)
        {
            if ( u == owner )
                return;

            owner = u;

            if ( owner == null )
            {
                m_row.SetActive( false );
                return;
            }

            m_text.SetText( owner.name, owner.is_verified, true );
            m_row.SetActive( true );
        }
    }

    private CryptoDLL.ChatActivity m_activity;
    private List<DisplayRow> m_display;

    private List<UserInfo> m_user;
    private List<UserInfo> m_talker;

    private static bool should_be_enabled_on_this_platform()
    {
        return true;
    }

    private static List<DisplayRow> init_display_rows(GameObject parent)
    {
        List<DisplayRow> ret = new List<DisplayRow>();

        // The search stops at the first missing index, so if VoiceChatRow1 is absent any
        // VoiceChatRow2 is never found; no rows at all gives an empty list.
        for(int i=0; true; i++)
        {
            string row_name = string.Format( "VoiceChatRow{0}", i );
            Transform t = VSUtil.FindOptionalChildComponent<Transform>( parent, row_name );

            if ( t == null )
                break;

            ret.Add( new DisplayRow( t.gameObject ) );
        }

        return ret;
    }

    private static List<UserInfo> init_user_info()
    {
        if ( !should_be_enabled_on_this_platform() )
            return null;

        INetGameModel md = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel();

        if ( md == null )
            return null;

        INetGameConnection c = md.Connection();

        if ( c == null )
            return null;

        // The list is a snapshot: users who join or leave after Awake are not tracked.
        IList<INetUser> user = c.GetUsers();

        List<UserInfo> ret = new List<UserInfo>( user.Count );

        for(int i=0; i<user.Count; i++)
            ret.Add( new UserInfo( user[i] ) );

        return ret;
    }

    private bool should_be_active()
    {
        return ( m_user != null );
    }

    private void add_talker( UserInfo u )
    {
        m_talker.Add( u );
    }

    /// <summary>
    /// Matches on mpidx rather than the record instance and removes only the first match.
    /// </summary>
    private void remove_talker( UserInfo u )
    {
        for(int i=0; i<m_talker.Count; i++)
        {
            if ( m_talker[i].mpidx != u.mpidx )
                continue;

            m_talker.RemoveAt( i );
            break;
        }
    }

    private bool update_talkers()
    {
        bool anychange = false;

        for(int i=0; i<m_user.Count; i++)
        {
            UserInfo u = m_user[i];

            // Any nonzero activity value counts as talking.
            bool is_talking = ( m_activity.activity[u.mpidx] != 0 );
            
            if ( u.was_talking == is_talking )
                continue;

            u.was_talking = is_talking;

            if ( is_talking )
                add_talker( u );
            else
                remove_talker( u );

            anychange = true;
        }

        return anychange;
    }

    /// <summary>
    /// Counts from the end of the talker list, so row 0 shows the newest talker. With talkers A, B,
    /// C added in that order and three rows, the rows show C, B, A; a fourth row gets null and
    /// stays hidden.
    /// </summary>
    private UserInfo get_talker( int idx )
    {
        if ( idx >= m_talker.Count )
            return null;

        return m_talker[m_talker.Count - 1 - idx];
    }

    private void update_display_rows()
    {
        for(int i=0; i<m_display.Count; i++)
        {
            UserInfo u = get_talker(i);
            m_display[i].Set( u );
        }
    }

    private void update_chat_activity()
    {
        // If the query fails every entry is zeroed, so all users read as silent and any shown
        // talkers are dropped by this frame's comparison.
        if ( !CryptoDLL.GetChatActivity( m_activity ) )
            for(int i=0; i<m_activity.activity.Length; i++)
                m_activity.activity[i] = 0;
    }

    private void update_chat_display()
    {
        update_chat_activity();

        // Rows are redrawn only when at least one user's talking state changed since the last
        // frame.
        if ( update_talkers() )
            update_display_rows();
    }

    private void Awake()
    {
        m_activity = new CryptoDLL.ChatActivity();
        m_display = init_display_rows( this.gameObject );
        m_talker = new List<UserInfo>();

        m_user = init_user_info();

        update_display_rows();
    }

    private void Update()
    {
        if ( !should_be_active() )
            return;

        update_chat_display();
    }
}
