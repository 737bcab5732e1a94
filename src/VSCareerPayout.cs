using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// Displays the career payout earned by a player at the end of an event. This includes the cash awarded by the event, calculated from the player's
/// finish position, and any team payout the player has accrued with their team, counted up on top of the player's previous total.
public class VSCareerPayout : MonoBehaviour
{
    /// <summary>
    /// A row's child objects, looked up once in Awake and reused each time the overlay is enabled.
    /// </summary>
    private class Row
    {
        public GameObject row;

        public Image icon;
        public Image logo;
        public Text payout;

        public Animator animator;
    }

    /// <summary>
    /// Only the first row, the event purse, is built as this type, and it alone carries the finish
    /// place and ordinal texts.
    /// </summary>
    private class EventRow : Row
    {
        public Text place;
        public Text ordinal;
    }

    [SerializeField]
    private float m_post_slide_in_delay;    //The delay before the count of the payout begins after the pay out slides in.
    [SerializeField]
    private float m_post_count_up_delay;    //The delay after the count up of the payout ends before the next row begins.
    [SerializeField]
    private float m_count_steps;            //The number of ticks a count of a row occurs.
    [SerializeField]
    private float m_total_count_steps;      //The number of ticks a count of the total occurs.

    /// <summary>
    /// The order matches row_names, and m_payout_infos is filled in the same order, so index 0 is
    /// the event purse and index 1 the team payout.
    /// </summary>
    private Row[] m_payout_rows;

    private Text m_payout_total_text;
    private Text m_payout_init_total_text;
    private Animator m_header_animator;

    private int m_anim_count;

    private float m_time_passed;

    private bool m_slide_started;
    private bool m_count_started;
    private bool m_animation_complete;
    private bool m_should_quickly_finish_animation;

    private List<TeamPayout> m_payout_infos = new List<TeamPayout>();

    /// <summary>
    /// Reused as the running count of the current row and then of the total, and reset to zero
    /// before each count starts.
    /// </summary>
    private float m_display_total;
    private float m_payout_total;

    private const string ANIM_PRE_SLIDE_IN_STATE = "PayoutPreSlideIn";

    private const string ANIM_PRE_SLIDE_IN_TRIGGER = "PreSlideIn";
    private const string ANIM_SLIDE_IN_TRIGGER = "SlideIn";

    private const string ANIM_SKIP_BOOL = "PleaseSkipAnimations";

    private const string ANIM_IDLE_STATE = "Empty";

    private const string PREV_TOTAL_TEXT = "Prev. Total: ";

    /// <summary>
    /// Each name must match a child of this object. The first entry must stay the event purse row,
    /// because Awake casts index 0 to EventRow.
    /// </summary>
    private string[] row_names = { "EventPurseRow", "TeamPayoutRow"};

    /// Initializes all values associated with the payouts state.
    private void init_vals()
    {
        m_anim_count = 0;
        m_time_passed = 0;
        m_count_started = false;
        m_slide_started = false;
        m_animation_complete = false;
        m_should_quickly_finish_animation = false;
    }

    /// Called by visual state machine when the overlay comes into view
    public void Activate()
    {
        init_vals();
    }

    /// This will teleport to the end of the current state of animation to jump to the final results of a the state of the animations.
	/// This functionality exist mainly to speed up the "automated" developer demo mode.
	public void PleaseSkipAnimation()
    {
        // This only ever turns on. The flag is cleared only by init_vals, when the overlay is
        // activated or enabled again.
        if (!m_should_quickly_finish_animation )
        {
            m_should_quickly_finish_animation = true;
        }
    }

    /// This is used by the developer demo mode to tell when this screen of animations has been completed.
    public bool AnimationComplete()
    {
        return m_animation_complete;
    }


    private void Awake()
    {
        // There is one Row per entry in row_names, so the lengths of the two always agree.
        m_payout_rows = new Row[ row_names.Length ];
        for ( int i = 0; i < m_payout_rows.Length; i++ )
        {
            GameObject row_go = VSUtil.FindChildComponent<Transform>( this.gameObject, row_names[i] ).gameObject;
            if ( i == 0 )
                m_payout_rows[i] = new EventRow();
            else
                m_payout_rows[i] = new Row();
            m_payout_rows[i].row = row_go;

            m_payout_rows[i].icon = VSUtil.FindChildComponent<Image>( row_go, "Icon" );
            m_payout_rows[i].logo = VSUtil.FindChildComponent<Image>( row_go, "Logo" );
            m_payout_rows[i].payout = VSUtil.FindChildComponent<Text>( row_go, "MoneyText" );
            m_payout_rows[i].animator = VSUtil.FindChildComponent<Animator>( row_go, "PayoutRow" );

            if ( i == 0 )
            {
                ((EventRow)m_payout_rows[i]).place = VSUtil.FindChildComponent<Text>( row_go, "FinishText" );
                ((EventRow)m_payout_rows[i]).ordinal = VSUtil.FindChildComponent<Text>( row_go, "OrdinalText" );
            }
        }

        m_payout_total_text = VSUtil.FindChildComponent<Text>( this.gameObject, "TotalMoneyText" );
        m_payout_init_total_text = VSUtil.FindChildComponent<Text>( this.gameObject, "PrevTotalText" );

        GameObject header = VSUtil.FindChildComponent<Transform>( this.gameObject, "Header" ).gameObject;
        m_header_animator = VSUtil.FindChildComponent<Animator>( header, "PayoutRow" );
    }

    private void OnEnable()
    {
        m_payout_infos.Clear();

        ICareerStatus careerstatus = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();
        
        int place = careerstatus.GetFinishPosition();
        // The event payout has no challenge icon. Its logo comes from the event, and its amount
        // comes from the finish place and the number of racing cars.
        TeamPayout event_payout = new TeamPayout(DORNEMEXOptionsHub.GetGlobal().GetEventInfo().GetPayoutBasedOnFinishPosition(place,
            CarList.GetGlobal().GetRacingCarCount()), null, DORNEMEXOptionsHub.GetGlobal().GetEventInfo().eventLogo);

        TeamPayout team_payout = careerstatus.GetTeamPayout();
        // The team payout borrows the icon already set on the team row in the scene.
        team_payout.challengeIcon = m_payout_rows[1].icon.sprite;

        m_payout_infos.Add( event_payout );
        m_payout_infos.Add( team_payout );

        int prev_total = careerstatus.GetMoney();

        // The total starts at the previous money and gains each row's payout below. For example,
        // 5000 previous plus 1200 and 300 gives 6500.
        m_payout_total = prev_total;

        for ( int i = 0; i < m_payout_rows.Length; i++ )
        {
            if ( i == 0 )
            {
                ((EventRow)m_payout_rows[i]).place.text = (place + 1).ToString();
                ((EventRow)m_payout_rows[i]).ordinal.text = VSUtil.GetOrdinalSuffix(place + 1).ToUpper();
            }

            if ( i < m_payout_infos.Count )
            {
                m_payout_rows[i].row.SetActive( true );
                m_payout_rows[i].logo.sprite = m_payout_infos[i].sponsorLogo;
                // Rows start at zero and count up later in Update.
                m_payout_rows[i].payout.text = string.Format("{0:C0}", 0);

                m_payout_rows[i].animator.SetBool( ANIM_SKIP_BOOL, m_should_quickly_finish_animation );
                m_payout_rows[i].animator.SetTrigger( ANIM_PRE_SLIDE_IN_TRIGGER );
                m_payout_rows[i].animator.speed = 1.0f;

                m_payout_total += m_payout_infos[i].payout;
            }
            else
            {
                m_payout_rows[i].row.SetActive( false );
            }
        }

        m_payout_total_text.text = string.Format("{0:C0}", prev_total );
        m_payout_init_total_text.text = PREV_TOTAL_TEXT + string.Format( "{0:C0}", prev_total );

        m_header_animator.SetBool( ANIM_SKIP_BOOL, m_should_quickly_finish_animation );
        m_header_animator.SetTrigger( ANIM_PRE_SLIDE_IN_TRIGGER );

        // The state is reset last, so the skip flag passed to the animators above is whatever was
        // left from before the reset.
        init_vals();
    }

    private void Update()
    {
        //All rows of the payout have not yet passed.
        if ( m_anim_count < m_payout_infos.Count )
        {
            //Triggers the slide in animation for a row of the payout
            if ( !m_slide_started )
            {
                m_slide_started = true;
                m_payout_rows[m_anim_count].animator.SetBool( ANIM_SKIP_BOOL, m_should_quickly_finish_animation );
                m_payout_rows[m_anim_count].animator.SetTrigger( ANIM_SLIDE_IN_TRIGGER );
                m_header_animator.SetBool( ANIM_SKIP_BOOL, m_should_quickly_finish_animation );
                m_header_animator.SetTrigger( ANIM_SLIDE_IN_TRIGGER );

                if ( !m_should_quickly_finish_animation )
                {
                    Overlay.OverlayHelper.PlaySound( UISound.Present );
                }
            }

            //When the pre slide in state exits this will trigger the count when this occur. m_count_started will only trigger once.
            if ( m_payout_rows[m_anim_count].animator.GetCurrentAnimatorStateInfo( 0 ).IsName( ANIM_IDLE_STATE ) && !m_count_started )
            {
                // The delay only runs once the row's animator has reached the idle state, so the
                // wait starts after the slide-in ends.
                m_time_passed += Time.deltaTime;

                if ( m_should_quickly_finish_animation || m_time_passed >= m_post_slide_in_delay )
                {
                    m_count_started = true;
                    m_time_passed = 0.0f;
                    // The count starts at zero, so the displayed value climbs from zero to this
                    // row's payout.
                    m_display_total = 0;
                }
            }

            //Executes the count of the payout row
            if ( m_count_started )
            {
                // A payout of zero or less skips the count and goes straight to the post-count
                // delay.
                if ( m_display_total < m_payout_infos[m_anim_count].payout )
                {
                    // Each frame adds payout / m_count_steps and is then clamped. For example,
                    // 1200 over 30 steps adds 40 per frame and reaches 1200 in 30 frames. If
                    // m_count_steps is zero, the step is infinite and the clamp lands on the
                    // payout at once.
                    m_display_total += (float)m_payout_infos[m_anim_count].payout / m_count_steps;
                    m_display_total = m_display_total > m_payout_infos[m_anim_count].payout ? (float)m_payout_infos[m_anim_count].payout : m_display_total;

                    if ( m_should_quickly_finish_animation )
                    {
                        m_display_total = m_payout_infos[m_anim_count].payout;
                    }

                    m_payout_rows[m_anim_count].payout.text = string.Format("{0:C0}", m_display_total);
                    if (!m_should_quickly_finish_animation)
                    {
                        Overlay.OverlayHelper.PlaySound(UISound.Count);
                    }
                }

                //After the count is done a delay is triggered then the state shifts to the next row of the payout or the total is counted up if no more rows
                else
                {
                    m_time_passed += Time.deltaTime;

                    if ( m_should_quickly_finish_animation || m_time_passed >= m_post_count_up_delay )
                    {
                        m_count_started = false;
                        m_slide_started = false;
                        m_time_passed = 0;
                        m_display_total = 0;
                        // Moving past the last row drops into the total branch below with
                        // m_display_total reset to zero.
                        m_anim_count++;
                    }
                }
            }
        }


        else if ( m_anim_count == m_payout_infos.Count )
        {
            // The total counts up from zero to the full total, previous money included, not from
            // the previous total that is already shown.
            if ( m_display_total < m_payout_total )
            {
                m_display_total += (float)m_payout_total / m_total_count_steps;
                m_display_total = m_display_total > m_payout_total ? (float)m_payout_total : m_display_total;

                if ( m_should_quickly_finish_animation )
                {
                    m_display_total = m_payout_total;
                }

                m_payout_total_text.text = string.Format("{0:C0}", m_display_total);
                if ( !m_should_quickly_finish_animation )
                {
                    Overlay.OverlayHelper.PlaySound( UISound.Count );
                }
            } else
            {
                // Pushes m_anim_count past the row count, so neither branch runs again until
                // init_vals resets it.
                m_anim_count++;

                m_animation_complete = true;
            }
        }
    }
}
